/*
 * Represents an organ record from the application database and gives access to its view points,
 * its sex, its linked graph and filtered lists of organs. Each database call takes
 * Db.AppDataConnection in a using block and disposes it when done. Instances come either from a
 * lookup by ID or from list queries that fill the fields directly, and some of those queries leave
 * name and description empty. OrganoGraph and OrganoId run their query again on every access and
 * keep no result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public class Organ : GuidObject
	{
		protected Guid __groupID;

		protected string __name;

		protected string __description;

		protected string __imagePath;

		protected double __pack;

		public Guid GroupID
		{
			get
			{
				return __groupID;
			}
		}

		public string Name
		{
			get
			{
				return NameInternal;
			}
		}

		public string NameInternal
		{
			get
			{
				return __name;
			}
			set
			{
				__name = value;
			}
		}

		public string Description
		{
			get
			{
				// Returns an empty string whatever __description holds, so copies built from this
				// property, such as the one in OrganDiagnosticData, also get an empty description.
				return string.Empty;
			}
		}

		public double Pack
		{
			get
			{
				return __pack;
			}
			set
			{
				__pack = value;
			}
		}

		public string ImagePath
		{
			get
			{
				return __imagePath;
			}
			set
			{
				if (value != __imagePath)
				{
					__imagePath = value;
				}
			}
		}

		/// <summary>
		/// Joins this organ's link rows to Medicine and decodes the first row's graph blob with
		/// OrganMeasureGraph.FromBytes, which throws unless the blob is exactly 144 bytes. If there
		/// is no linked row, it throws InvalidOperationException.
		/// </summary>
		public OrganMeasureGraph OrganoGraph
		{
			get
			{
				using (FbConnection fbConnection = Db.AppDataConnection)
				{
					FbCommand fbCommand = fbConnection.CreateCommand();
					fbCommand.CommandText = "SELECT \"graph\" FROM \"organ2processlink\" INNER JOIN \"Medicine\" ON \"organ2processlink\".\"target\" = \"Medicine\".\"id\" WHERE \"organ2processlink\".\"source\"=@id";
					fbCommand.Parameters.AddWithValue("@id", ID);
					using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
					{
						if (!fbDataReader.Read())
						{
							throw new InvalidOperationException();
						}
						// The first call, with a null buffer, only asks for the blob length. The
						// second call copies the whole blob into a buffer of that size.
						long length = fbDataReader.GetBytes(0, 0L, null, 0, 0);
						byte[] buffer = new byte[length];
						fbDataReader.GetBytes(0, 0L, buffer, 0, (int)length);
						return OrganMeasureGraph.FromBytes(buffer);
					}
				}
			}
		}

		/// <summary>
		/// Returns the target of the first link row. With no link row, ExecuteScalar yields no Guid
		/// and the unboxing cast throws.
		/// </summary>
		public Guid OrganoId
		{
			get
			{
				using (FbConnection fbConnection = Db.AppDataConnection)
				{
					FbCommand fbCommand = fbConnection.CreateCommand();
					fbCommand.CommandText = "SELECT FIRST 1 \"target\" FROM \"organ2processlink\" WHERE \"organ2processlink\".\"source\"=@id";
					fbCommand.Parameters.AddWithValue("@id", ID);
					return (Guid)fbCommand.ExecuteScalar();
				}
			}
		}

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Looks the organ up by ID and throws if no row matches. With loadLangData true, name and
		/// description are set to empty strings instead of being read from the row. The sex and
		/// is3D columns are selected but not stored.
		/// </summary>
		public Organ(Guid organID, bool loadLangData = false)
		{
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = "SELECT \"id\", \"organGroupID\", \"imagePath\", \"sex\", \"pack\", \"is3D\", \"name\", \"description\" FROM \"Organ\" WHERE \"id\" = @organID";
				fbCommand.Parameters.AddWithValue("@organID", organID);
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					if (!fbDataReader.Read())
					{
						throw new Exception("Organ not found");
					}
					_id = fbDataReader.GetGuid(0);
					__groupID = fbDataReader.GetGuid(1);
					__name = (loadLangData ? string.Empty : fbDataReader.GetString(6));
					__description = (loadLangData ? string.Empty : fbDataReader.GetString(7));
					__imagePath = fbDataReader.GetString(2);
					__pack = fbDataReader.GetDouble(4);
				}
			}
		}

		public Organ(Guid id, Guid groupID, string name, string description, string imagepath, double pack)
		{
			_id = id;
			__groupID = groupID;
			__name = name;
			__description = description;
			__imagePath = imagepath;
			__pack = pack;
		}

		/// <summary>
		/// Gives every point the initial state 0.
		/// </summary>
		public List<OrganViewPoint> GetPointList()
		{
			return GetPointList(0);
		}

		/// <summary>
		/// Builds one OrganViewPoint per PointList row of this organ, each with the given state and
		/// its stored x and y positions. The list is empty when the organ has no points. The
		/// positions are passed straight to the constructor, so the 0 to 1 range check in XPos and
		/// YPos is not applied.
		/// </summary>
		public List<OrganViewPoint> GetPointList(byte initialValue)
		{
			List<OrganViewPoint> list = new List<OrganViewPoint>();
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = "SELECT \"id\", \"xpos\", \"ypos\" FROM \"PointList\" WHERE \"organID\" = @organID";
				fbCommand.Parameters.AddWithValue("@organID", ID);
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					while (fbDataReader.Read())
					{
						list.Add(new OrganViewPoint(fbDataReader.GetGuid(0), initialValue, fbDataReader.GetDouble(1), fbDataReader.GetDouble(2)));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// The SMALLINT column comes back as a short, which is unboxed before narrowing. If no row
		/// exists, the null result makes the cast throw.
		/// </summary>
		public byte GetSex()
		{
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = "SELECT \"sex\" FROM \"Organ\" WHERE \"id\"=@id";
				fbCommand.Parameters.AddWithValue("@id", ID);
				return (byte)(short)fbCommand.ExecuteScalar();
			}
		}

		/// <summary>
		/// Runs one database lookup per ID through the loading constructor, so any unknown ID
		/// throws and no list is returned.
		/// </summary>
		public static List<Organ> GetList(List<Guid> guidList)
		{
			return guidList.Select((Guid organId) => new Organ(organId)).ToList();
		}

		public static List<Organ> GetList(Guid organGroupId, Sex sex)
		{
			List<Organ> list = new List<Organ>();
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = (sex != 0) ? "SELECT \"id\", \"organGroupID\", \"imagePath\", \"pack\", \"is3D\" FROM \"Organ\" WHERE \"organGroupID\" = @organGroupID AND (\"sex\" = 0 OR \"sex\" = @sex) AND \"resection\" = 0" : "SELECT \"id\", \"organGroupID\", \"imagePath\", \"pack\", \"is3D\" FROM \"Organ\" WHERE \"organGroupID\" = @organGroupID AND \"resection\" = 0";
				fbCommand.Parameters.AddWithValue("@organGroupID", organGroupId);
				fbCommand.Parameters.AddWithValue("@sex", Patient.SexToByte(sex));
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					while (fbDataReader.Read())
					{
						list.Add(new Organ(fbDataReader.GetGuid(0), fbDataReader.GetGuid(1), string.Empty, string.Empty, fbDataReader.GetString(2), fbDataReader.GetDouble(3)));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns IDs only, across all groups and including resection organs. There is no special
		/// case for sex 0 here: the query always matches rows with sex 0 or the converted sex byte.
		/// </summary>
		public static List<Guid> GetListForSex(Sex sex)
		{
			List<Guid> list = new List<Guid>();
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = "SELECT \"id\" FROM \"Organ\" WHERE \"sex\" = 0 OR \"sex\"=@sex";
				fbCommand.Parameters.AddWithValue("@sex", Patient.SexToByte(sex));
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					while (fbDataReader.Read())
					{
						list.Add(fbDataReader.GetGuid(0));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns either only resection organs or only non-resection organs, depending on the
		/// flag, never both. Name and description are filled in.
		/// </summary>
		public static List<Organ> GetListAll(bool loadResectionOrgans = false)
		{
			List<Organ> list = new List<Organ>();
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = "SELECT \"id\", \"organGroupID\", \"imagePath\", \"pack\", \"name\", \"description\", \"is3D\" FROM \"Organ\" WHERE \"resection\"=@loadResection";
				fbCommand.Parameters.AddWithValue("@loadResection", loadResectionOrgans ? 1 : 0);
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					while (fbDataReader.Read())
					{
						list.Add(new Organ(fbDataReader.GetGuid(0), fbDataReader.GetGuid(1), fbDataReader.GetString(4), fbDataReader.GetString(5), fbDataReader.GetString(2), fbDataReader.GetDouble(3)));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Uses the same sex rule as GetList(Guid, Sex), but has no resection filter and loads name
		/// and description.
		/// </summary>
		public static List<Organ> GetListAll(Guid organGroupId, Sex sex)
		{
			List<Organ> list = new List<Organ>();
			using (FbConnection fbConnection = Db.AppDataConnection)
			{
				FbCommand fbCommand = fbConnection.CreateCommand();
				fbCommand.CommandText = (sex != 0) ? "SELECT \"id\", \"organGroupID\", \"imagePath\", \"pack\", \"name\", \"description\", \"is3D\" FROM \"Organ\" WHERE \"organGroupID\" = @organGroupID AND (\"sex\" = 0 OR \"sex\" = @sex)" : "SELECT \"id\", \"organGroupID\", \"imagePath\", \"pack\", \"name\", \"description\", \"is3D\" FROM \"Organ\" WHERE \"organGroupID\" = @organGroupID";
				fbCommand.Parameters.AddWithValue("@organGroupID", organGroupId);
				fbCommand.Parameters.AddWithValue("@sex", Patient.SexToByte(sex));
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					while (fbDataReader.Read())
					{
						list.Add(new Organ(fbDataReader.GetGuid(0), fbDataReader.GetGuid(1), fbDataReader.GetString(4), fbDataReader.GetString(5), fbDataReader.GetString(2), fbDataReader.GetDouble(3)));
					}
				}
			}
			return list;
		}
	}
}
