/*
 * Represents a row of the "Complaint" table in the application-data database, holding a
 * coefficient, a sex and a byte flag. Instances come either from a query for a single id or from
 * LoadList, which reads a sex-filtered list ordered by name in one query. UpdateDatabase writes
 * the current field values back to the row with the same id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public class Complaint : GuidObject
	{
		protected string __name;
		protected float __kfita;
		protected Sex __sex;
		protected byte __real;

		public string Name { get { return __name; } set { __name = value; } }
		public float KFita { get { return __kfita; } }
		public Sex Sex { get { return __sex; } }
		public byte Real { get { return __real; } }

		/// <summary>
		/// Loads one complaint by id and throws if no row matches; the name column is not read, so
		/// Name is left empty.
		/// </summary>
		public Complaint(Guid id)
		{
			using (FbConnection conn = Db.AppDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();

				cmd.CommandText = "SELECT \"id\", \"KFita\", \"Sex\", \"Real\" FROM \"Complaint\" WHERE \"id\"=@complaintID";
				cmd.Parameters.AddWithValue("@complaintID", id);

				using (FbDataReader reader = cmd.ExecuteReader())
				{
					if (!reader.Read()) throw new Exception("Такой жалобы нет");

					_id = reader.GetGuid(0);
					__name = String.Empty;
					__kfita = (float)reader.GetDouble(1);
					__sex = Patient.SexFromByte(reader.GetByte(2));
					__real = reader.GetByte(3);
				}
			}
		}

		public Complaint(Guid id, string name, float kfita, Sex sex, byte real)
		{
			_id = id;
			__name = name;
			__kfita = kfita;
			__sex = sex;
			__real = real;
		}

		public static List<Complaint> GetList(List<Guid> guidList)
		{
			// Runs one query per id, so an unknown id throws and aborts the whole list.
			return guidList.Select(complaintId => new Complaint(complaintId)).ToList();
		}

		public static List<Complaint> LoadList(Sex sex)
		{
			List<Complaint> complaints = new List<Complaint>();

			using (FbConnection conn = Db.AppDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				
				// For Sex.Men every complaint is returned; for any other value, only rows whose
				// Sex is 0 or equals the given sex are returned.
				cmd.CommandText =
					(sex == Sex.Men)
						? "SELECT \"id\", \"name\", \"KFita\", \"Sex\", \"Real\" FROM \"Complaint\" ORDER BY \"name\""
						: "SELECT \"id\", \"name\", \"KFita\", \"Sex\", \"Real\" FROM \"Complaint\" WHERE \"Sex\" = 0 OR \"Sex\" = @sex ORDER BY \"name\"";
				cmd.Parameters.AddWithValue("@sex", Patient.SexToByte(sex));

				using (FbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						complaints.Add(new Complaint(reader.GetGuid(0), reader.GetString(1), (float)reader.GetDouble(2), Patient.SexFromByte(reader.GetByte(3)), reader.GetByte(4)));
					}
				}
			}

			return complaints;
		}

		public bool UpdateDatabase()
		{
			using (FbConnection conn = Db.AppDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();

				cmd.CommandText = "UPDATE \"Complaint\" SET \"name\" = @name, \"KFita\" = @kfita, \"Sex\" = @sex, \"Real\" = @real WHERE \"id\" = @complaintID";
				cmd.Parameters.AddWithValue("@complaintID", _id);
				cmd.Parameters.AddWithValue("@Name", __name);
				cmd.Parameters.AddWithValue("@KFita", __kfita);
				cmd.Parameters.AddWithValue("@Sex", Patient.SexToByte(__sex));
				cmd.Parameters.AddWithValue("@Real", __real);
				cmd.ExecuteNonQuery();

				// Returns true whenever the command runs without throwing, even if no row matched
				// the id.
				return true;
			}
		}
	}
}
