/*
 * Reads, inserts, lists and soft-deletes rows of the "vegetotestopen" Firebird table. Each object
 * holds one row. The constructor loads a row by ID and decodes its two blob columns through the
 * FromBytes methods of OrganMeasureGraph and OrganMeasurePoint. Create inserts a row and then
 * builds the result through that same constructor. GetList first collects matching IDs and then
 * loads each one. Delete only sets the deleteflag column, and GetList hides flagged rows unless
 * User.Current is an admin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
    public class VegetoOpenData: GuidObject
    {
        private Guid _appointmentId;
        private Guid _organId;
        private string _processName;

        private OrganMeasureGraph _graph;
        private List<OrganMeasurePoint> _pointList;
        private DateTime _dt;
        /// <summary>
        /// Set from the deleteflag column at load; assigning it later writes nothing to the
        /// database.
        /// </summary>
        public bool IsDeleted;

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
        public string ProcessName
        {
            get { return _processName; }
            set
            {
                if (value != _processName)
                {
                    _processName = value;
                }
            }
        }
        public OrganMeasureGraph Graph
        {
            get { return _graph; }
            set
            {
                // Only the first two entries of value.Items are read, and a new OrganMeasureGraph
                // is built from them, so the stored graph is a separate object from the one passed
                // in; null clears the graph.
                if (value != null)
                {
                    _graph = new OrganMeasureGraph(value.Items[0], value.Items[1]);
                }
                else _graph = null;
            }
        }
        public List<OrganMeasurePoint> PointList
        {
            get { return _pointList; }
            set
            {
                // Each point is copied into a fresh list, so later edits to the caller's list do
                // not reach this object; an empty list gives an empty list, and null throws at
                // value.Count.
                _pointList = new List<OrganMeasurePoint>();
                for (int i = 0; i < value.Count; i++)
                {
                    _pointList.Add(new OrganMeasurePoint(value[i].ID, value[i].Value, value[i].Left, value[i].Top));
                }
            }
        }
        /// <summary>
        /// Read-only; it is set only when the row is loaded.
        /// </summary>
        public DateTime Date { get { return _dt; } }
        public VegetoOpenData(Guid id)
        {
            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand command = conn.CreateCommand();
                command.CommandText =
                    "SELECT \"appointmentID\", \"organID\", \"medName\", \"date\", \"graphMeasure\", \"organMeasure\", \"deleteflag\" FROM \"vegetotestopen\" WHERE \"ID\"=@id";
                command.Parameters.AddWithValue("@id", id);
                using (FbDataReader reader = command.ExecuteReader())
                {
                    // A missing ID throws instead of leaving a half-filled object.
                    if (!reader.Read())
                        throw new Exception("Vegeto test record not found");
                    _id = id;
                    _appointmentId = reader.GetGuid(0);
                    _organId = reader.GetGuid(1);
                    _processName = reader.GetString(2);
                    _dt = reader.GetDateTime(3);
                    // Any nonzero byte counts as deleted.
                    IsDeleted = reader.GetByte(6) == 0 ? false : true;
                    int len = 0;
                    byte[] data = null;

                    // Calling GetBytes with a null buffer returns the field length; the second
                    // call copies that many bytes, so a 120-byte blob gives a 120-byte array.
                    len = (int)reader.GetBytes(4, 0, null, 0, 0);
                    data = new byte[len];
                    reader.GetBytes(4, 0, data, 0, len);
                    _graph = OrganMeasureGraph.FromBytes(data);

                    len = (int)reader.GetBytes(5, 0, null, 0, 0);
                    data = new byte[len];
                    reader.GetBytes(5, 0, data, 0, len);
                    _pointList = OrganMeasurePoint.FromBytes(data);
                }
            }
        }
        /// <summary>
        /// graph and plist must already be encoded blobs; they are stored as given and decoded only
        /// when the row is read back.
        /// </summary>
        public static VegetoOpenData Create(Guid appointmentID, Guid organID, string processName, DateTime dt, byte[] graph, byte[] plist)
        {
            // The ID is generated here, not by the database, so it is known before the insert
            // runs.
            Guid id = Guid.NewGuid();
            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand command = conn.CreateCommand();
                command.CommandText = "INSERT INTO \"vegetotestopen\" (\"ID\", \"appointmentID\", \"organID\", \"medName\", \"date\", \"graphMeasure\", \"organMeasure\") VALUES (@id, @appointmentID, @organID, @medName, @date, @graph, @plist)";
                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@appointmentID", appointmentID);
                command.Parameters.AddWithValue("@organID", organID);
                command.Parameters.AddWithValue("@medName", processName);
                command.Parameters.AddWithValue("@date", dt);
                command.Parameters.AddWithValue("@graph", graph);
                command.Parameters.AddWithValue("@plist", plist);
                command.ExecuteNonQuery();
                // Re-reading through the constructor opens a second connection while this one is
                // still in scope; the returned object holds the values as stored.
                return new VegetoOpenData(id);
            }
        }
        public static List<VegetoOpenData> GetList(Guid appointmentID)
        {
            List<VegetoOpenData> result = new List<VegetoOpenData>();
            List<Guid> resultIds = new List<Guid>();
            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand command = conn.CreateCommand();
                // Admins also see rows flagged deleted; other users see only rows whose deleteflag
                // is 0.
                command.CommandText = (User.Current.IsAdmin ? "SELECT \"ID\" FROM \"vegetotestopen\" WHERE \"appointmentID\"=@aId" : "SELECT \"ID\" FROM \"vegetotestopen\" WHERE \"appointmentID\"=@aId AND \"deleteflag\" = 0");
                command.Parameters.AddWithValue("@aId", appointmentID);
                using (FbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) resultIds.Add(reader.GetGuid(0));
                }
            }
            // The reader and its connection are closed before any record is loaded, and each
            // record then runs its own query, so a list of N rows costs N + 1 queries.
            for (int i = 0; i < resultIds.Count; i++)
            {
                result.Add(new VegetoOpenData(resultIds[i]));
            }
            return result;
        }
        public static void Delete(Guid id)
        {
            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand command = conn.CreateCommand();
                // A soft delete: the row stays in the table and can still be loaded by ID.
                command.CommandText = "UPDATE \"vegetotestopen\" SET \"deleteflag\" = 1 WHERE \"ID\"=@id";
                command.Parameters.AddWithValue("@id", id);
                command.ExecuteNonQuery();
            }
        }
    }
}
