/*
 * Holds one stored set of organ measurement points for an appointment and maps it to rows of the
 * MetaTherapyData table. The points are kept in the table as a blob and are turned into a list by
 * OrganMeasurePoint.FromBytes whenever a row is read. Create inserts a row and re-reads it through
 * the id constructor, and GetList builds objects from all rows of an appointment. Delete only sets
 * the delete flag, and GetList hides flagged rows from every user except the admin.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using System.Security.Cryptography;
using System.Windows.Forms;
using EvroRix.Localization;

namespace nordara.Mivolor
{
	public class MetaTherapyData : GuidObject
	{
		#region Local Fields

		private Guid _appointmentId;
		private Guid _organId;
		private List<OrganMeasurePoint> _pointList;
		private DateTime _dt;
		/// <summary>
		/// True when the row's deleteflag byte is non-zero; any value other than 0 counts as
		/// deleted.
		/// </summary>
		public bool IsDeleted;
		#endregion

		#region Properties

		public Guid AppointmentID
		{
			get { return _appointmentId; }
			set
			{
				if (value != this._appointmentId)
				{
					_appointmentId = value;
				}
			}
		}

		public Guid OrganID
		{
			get { return _organId; }
			set
			{
				if (value != this._organId)
				{
					_organId = value;
				}
			}
		}

		public List<OrganMeasurePoint> PointList
		{
			get { return this._pointList; }
			set
			{
				// Builds a new list of new OrganMeasurePoint objects from each point's ID, Value,
				// Left and Top, so the caller's list and point objects are not shared with this
				// object.
				this._pointList = new List<OrganMeasurePoint>();
				for (int i = 0; i < value.Count; i++)
				{
					this._pointList.Add(new OrganMeasurePoint(value[i].ID, value[i].Value, value[i].Left, value[i].Top));
				}
			}
		}

		public DateTime Date
		{
			get { return this._dt; }
			set { this._dt = value; }
		}
		#endregion

		#region Constructors

		public MetaTherapyData(Guid id)
		{
			// When no row has this id, the fields stay at their defaults: Guid.Empty for the
			// appointment and organ, a null point list and DateTime.MinValue.
			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				cmd.CommandText = @"SELECT ""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"", ""deleteflag"" FROM ""MetaTherapyData"" WHERE ""id"" = @metaTherapyID";
				cmd.Parameters.AddWithValue("@metaTherapyID", id);
				using (FbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// GetBytes with a null buffer returns the blob's length, which sizes the
						// buffer before the second call copies the data into it.
						Byte[] buffer = new Byte[reader.GetBytes(3, 0, null, 0, 0)];
						reader.GetBytes(3, 0, buffer, 0, buffer.Length);
						this._id = reader.GetGuid(0);
						this._appointmentId = reader.GetGuid(1);
						this._organId = reader.GetGuid(2);
						this._pointList = OrganMeasurePoint.FromBytes(buffer);						
						this._dt = reader.GetDateTime(4);
						this.IsDeleted = reader.GetByte(5) == 0 ? false : true;
					}
				}
			}
		}

		public MetaTherapyData(Guid id, Guid appID, Guid oID, List<OrganMeasurePoint> pList, DateTime dt, byte delFlag)
		{
			this._id = id;
			this.AppointmentID = appID;
			this.OrganID = oID;
			this.PointList = pList;			
			this.Date = dt;
			this.IsDeleted = delFlag == 0 ? false : true;
		}
		#endregion

		#region Public Static Methods

		public static MetaTherapyData Create(Guid appointmentID, Guid organID, Byte[] pointByteArray, DateTime date)
		{
			Guid id = Guid.NewGuid();

			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				// deleteflag is not in the column list, so its value comes from the table
				// definition; the new row is then re-read by id so the returned object reflects
				// what was stored.
				cmd.CommandText = @"INSERT INTO ""MetaTherapyData"" (""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"") VALUES (@metaTherapyID, @appointmentID, @organID, @pointList, @dt)";
				cmd.Parameters.AddWithValue("@metaTherapyID", id);
				cmd.Parameters.AddWithValue("@appointmentID", appointmentID);
				cmd.Parameters.AddWithValue("@organID", organID);
				cmd.Parameters.AddWithValue("@pointList", pointByteArray);
				cmd.Parameters.AddWithValue("@dt", date);
				cmd.ExecuteNonQuery();
				
				return new MetaTherapyData(id);
			}
		}

		public static List<MetaTherapyData> GetList(Guid appointmentID)
		{
			List<MetaTherapyData> metaList = new List<MetaTherapyData>();
			using(FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				cmd.Parameters.AddWithValue("@appointmentID", appointmentID);
				cmd.Parameters.AddWithValue("@usrID", User.Current.ID);
				// The admin user gets every row of the appointment, deleted ones included, while
				// every other user gets only rows with deleteflag 0; both queries return rows in
				// ascending date order.
				cmd.CommandText = 
					User.Current.ID == User.ADMINID
						?
						@"SELECT ""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"", ""deleteflag"" FROM ""MetaTherapyData"" WHERE ""appointmentID"" = @appointmentID ORDER BY ""dt"" ASC"
						: 
						@"SELECT ""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"", ""deleteflag"" FROM ""MetaTherapyData"" WHERE ""appointmentID"" = @appointmentID AND ""deleteflag"" = 0 ORDER BY ""dt"" ASC";
				using (FbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						Byte[] buffer = new Byte[reader.GetBytes(3, 0, null, 0, 0)];
						reader.GetBytes(3, 0, buffer, 0, buffer.Length);
						metaList.Add(new MetaTherapyData(reader.GetGuid(0), reader.GetGuid(1), reader.GetGuid(2), OrganMeasurePoint.FromBytes(buffer), reader.GetDateTime(4), reader.GetByte(5)));
					}
				}
			}

			return metaList;
		}

		public static void Delete(Guid id)
		{
			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				// This is a soft delete: the row stays in the table, and afterwards GetList
				// returns it only to the admin, with IsDeleted set to true.
				cmd.CommandText = @"UPDATE ""MetaTherapyData"" SET ""deleteflag"" = 1 WHERE ""id"" = @metatherapyID";
				cmd.Parameters.AddWithValue("@metatherapyID", id);
				cmd.ExecuteNonQuery();
			}
		}


		#endregion
	}
}
