/*
 * Maps rows of the Firebird "LocalizationData" table to objects. Each object holds an appointment
 * ID, an organ ID, a measure graph stored as a blob, an X/Y point, a timestamp and a delete flag.
 * Rows are loaded singly by ID or listed per appointment. New rows are inserted under a fresh Guid
 * and read back. Deletion only sets deleteflag. Each database method holds Db.UserDataConnection
 * in a using block, so the connection is disposed before returning.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
	public class LocalizationData : GuidObject
	{
		private Guid _appointmentId;

		private Guid _organId;

		private OrganMeasureGraph _graph;

		private double _pointX;

		private double _pointY;

		private DateTime _dt;

		/// <summary>
		/// Mirrors the deleteflag column: any non-zero byte reads as true.
		/// </summary>
		public bool
			IsDeleted;

		public Guid AppointmentID
		{
			get { return _appointmentId; }
			set
			{
				if (value != _appointmentId)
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
				if (value != _organId)
				{
					_organId = value;
				}
			}
		}

		public OrganMeasureGraph MeasureGraph
		{
			get { return _graph; }
			set
			{
				if (value != _graph)
				{
					_graph = value;
				}
			}
		}

		public double PointX
		{
			get { return _pointX; }
			set
			{
				if (value != _pointX)
				{
					_pointX = value;
				}
			}
		}

		public double PointY
		{
			get { return _pointY; }
			set
			{
				if (value != _pointY)
				{
					_pointY = value;
				}
			}
		}

		public DateTime Date
		{
			get { return _dt; }
			set { _dt = value; }
		}

		/// <summary>
		/// Loads one row by ID. If none matches, every field, ID included, keeps its default
		/// (Guid.Empty, zero, null) and no exception is thrown.
		/// </summary>
		public LocalizationData(Guid id)
		{
			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				cmd.CommandText = "SELECT \"appointmentID\", \"organID\", \"graphMeasure\", \"pointX\", \"pointY\", \"dt\", \"deleteflag\" "
				                  + "FROM \"LocalizationData\" WHERE \"ID\" = @localizationID";
				cmd.Parameters.AddWithValue("@localizationID", id);

				using (FbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// Called with a null buffer, GetBytes returns the blob's length, which
						// sizes the array before the second call copies it.
						byte[] buff = new byte[reader.GetBytes(2, 0, null, 0, 0)];
						// A short copy means the graph blob was not read in full, so loading fails
						// rather than parsing partial bytes.
						if (reader.GetBytes(2, 0, buff, 0, buff.Length) != buff.Length)
							throw (new Exception("Localization graph has bad format"));

						_id = id;
						_appointmentId = reader.GetGuid(0);
						_organId = reader.GetGuid(1);
						_graph = OrganMeasureGraph.FromBytes(buff);
						_pointX = reader.GetDouble(3);
						_pointY = reader.GetDouble(4);
						_dt = reader.GetDateTime(5);
						IsDeleted = (reader.GetByte(6) == 0 ? false : true);
					}
				}
			}
		}

		/// <summary>
		/// Builds an object from already-read values without touching the database; GetList calls
		/// it once per row.
		/// </summary>
		public LocalizationData(Guid id, Guid appID, Guid oID, OrganMeasureGraph graph, double pX, double pY, DateTime dt,
			byte delFlag)
		{
			_id = id;
			AppointmentID = appID;
			OrganID = oID;
			MeasureGraph = graph;
			PointX = pX;
			PointY = pY;
			Date = dt;
			IsDeleted = delFlag != 0;
		}

		/// <summary>
		/// Inserts under a new Guid, then re-reads the row through the ID constructor. deleteflag
		/// is not inserted, so IsDeleted shows whatever the column holds afterwards.
		/// </summary>
		public static LocalizationData Create(Guid appointmentID, Guid organID, byte[] graphData, double pointX,
			double pointY, DateTime date)
		{
			Guid id = Guid.NewGuid();

			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();

				cmd.CommandText = "INSERT INTO \"LocalizationData\" (\"ID\", \"appointmentID\", \"organID\", \"graphMeasure\", \"pointX\", \"pointY\", \"dt\") "
				                  + "VALUES (@localizationID, @appointmentID, @organID, @graph, @pointX, @pointY, @dt)";

				cmd.Parameters.AddWithValue("@localizationID", id);
				cmd.Parameters.AddWithValue("@appointmentID", appointmentID);
				cmd.Parameters.AddWithValue("@organID", organID);
				cmd.Parameters.AddWithValue("@graph", graphData);
				cmd.Parameters.AddWithValue("@pointX", pointX);
				cmd.Parameters.AddWithValue("@pointY", pointY);
				cmd.Parameters.AddWithValue("@dt", date);

				cmd.ExecuteNonQuery();

				return new LocalizationData(id);
			}
		}

		/// <summary>
		/// Returns the appointment's rows ordered by dt, oldest first, or an empty list when none
		/// match.
		/// </summary>
		public static List<LocalizationData> GetList(Guid appointmentID)
		{
			List<LocalizationData> lst = new List<LocalizationData>();

			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();

				cmd.Parameters.AddWithValue("@appointmentID", appointmentID);
				cmd.Parameters.AddWithValue("@usrID", User.Current.ID);

				// The User.ADMINID user also sees rows flagged deleted; any other user gets only
				// rows with deleteflag = 0.
				cmd.CommandText = (User.Current.ID == User.ADMINID)
					                  ? "SELECT \"ID\", \"appointmentID\", \"organID\", \"graphMeasure\", \"pointX\", \"pointY\", \"dt\", \"deleteflag\" "
					                    + "FROM \"LocalizationData\" WHERE \"appointmentID\" = @appointmentID "
					                    + "ORDER BY \"dt\" ASC"
					                  :
					                  "SELECT \"ID\", \"appointmentID\", \"organID\", \"graphMeasure\", \"pointX\", \"pointY\", \"dt\", \"deleteflag\" "
					                  + "FROM \"LocalizationData\" WHERE \"appointmentID\" = @appointmentID AND \"deleteflag\" = 0 "
					                  + "ORDER BY \"dt\" ASC";

				using (FbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// Column indexes sit one higher than in the ID constructor because this
						// query also selects ID as column 0.
						byte[] buff = new byte[reader.GetBytes(3, 0, null, 0, 0)];
						reader.GetBytes(3, 0, buff, 0, buff.Length);

						lst.Add(new LocalizationData(reader.GetGuid(0), reader.GetGuid(1), reader.GetGuid(2),
							OrganMeasureGraph.FromBytes(buff),
							reader.GetDouble(4), reader.GetDouble(5), reader.GetDateTime(6), reader.GetByte(7)));
					}
				}
			}
			return lst;
		}

		/// <summary>
		/// Soft delete: the row stays, so GetList still shows it to the admin user but hides it
		/// from others.
		/// </summary>
		public static void Delete(Guid id)
		{
			using (FbConnection conn = Db.UserDataConnection)
			{
				FbCommand cmd = conn.CreateCommand();
				cmd.CommandText = "UPDATE \"LocalizationData\" SET \"deleteflag\" = 1 WHERE \"ID\" = @localizationID";
				cmd.Parameters.AddWithValue("@localizationID", id);
				cmd.ExecuteNonQuery();
			}
		}
	}
}
