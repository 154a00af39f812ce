/*
 * Loads and stores rows of the "vegetotest" table in the user database. The constructor reads one
 * row by id and rebuilds its two blob columns through OrganMeasureGraph.FromBytes and
 * OrganMeasurePoint.FromBytes. Create inserts a row whose blobs the caller has already serialized.
 * GetList first collects the ids for an appointment and then builds each object with its own
 * query, so a list of n rows costs one query plus n more. GetList reads User.Current.IsAdmin, so
 * someone must be signed in before it is called.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
    /// <summary>
    /// One row of the "vegetotest" table, identified by ID; the twin of VegetoOpenData with the
    /// process as a Medicine id ("processID") instead of a name. Rows are never removed.
    /// </summary>
    public class VegetoData: GuidObject
    {
        private Guid _appointmentId;
        private Guid _organId;
        private Guid _processId;
        /// <summary>
        /// Both this field and _pointList are parsed from blobs once, in the constructor; the class
        /// exposes them only through getters.
        /// </summary>
        private OrganMeasureGraph _graph;
        private List<OrganMeasurePoint> _pointList;
        private DateTime _dt;

        public Guid AppointmentID { get { return _appointmentId; } }
        public Guid OrganID { get { return _organId; } }
        public Guid ProcessID { get { return _processId; } }
        public OrganMeasureGraph Graph { get { return _graph; } }
        public List<OrganMeasurePoint> PointList { get { return _pointList; } }
        public DateTime Date { get { return _dt; } }

        /// <summary>
        /// Throws a plain Exception when no row has this id, so the id must come from an existing
        /// row, as the ids in GetList do.
        /// </summary>
        public VegetoData(Guid id)
        {
            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand command = conn.CreateCommand();
                command.CommandText =
                    "SELECT \"appointmentID\", \"organID\", \"processID\", \"date\", \"graphMeasure\", \"organMeasure\" FROM \"vegetotest\" WHERE \"ID\"=@id";
                command.Parameters.AddWithValue("@id", id);
                using (FbDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new Exception("Vegeto test record not found");
                    _id = id;
                    _appointmentId = reader.GetGuid(0);
                    _organId = reader.GetGuid(1);
                    _processId = reader.GetGuid(2);
                    _dt = reader.GetDateTime(3);

                    // Calling GetBytes with a null buffer returns the field's length in bytes. The
                    // first call sizes the array and the second call fills it; the same two steps
                    // repeat for column 5.
                    int len = (int)reader.GetBytes(4, 0, null, 0, 0);
                    byte[] data = new byte[len];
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
        /// The graph and plist arguments must already be in the byte forms that the FromBytes
        /// methods in the constructor read back. The caller chooses the id.
        /// </summary>
        public static void Create(Guid id, Guid appointmentID, Guid organID, Guid processID, DateTime dt, byte[] graph, byte[] plist)
        {
            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand command = conn.CreateCommand();
                command.CommandText = "INSERT INTO \"vegetotest\" (\"ID\", \"appointmentID\", \"organID\", \"processID\", \"date\", \"graphMeasure\", \"organMeasure\") VALUES (@id, @appointmentID, @organID, @processID, @date, @graph, @plist)";
                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@appointmentID", appointmentID);
                command.Parameters.AddWithValue("@organID", organID);
                command.Parameters.AddWithValue("@processID", processID);
                command.Parameters.AddWithValue("@date", dt);
                command.Parameters.AddWithValue("@graph", graph);
                command.Parameters.AddWithValue("@plist", plist);
                command.ExecuteNonQuery();
            }
        }
        public static List<VegetoData> GetList(Guid appointmentID)
        {
            // The ids are gathered and the reader is closed before any VegetoData is built,
            // because each constructor opens its own connection and runs its own query.
            List<Guid> resultIds = new List<Guid>();
            using (FbConnection conn = Db.UserDataConnection)
            {
                FbCommand command = conn.CreateCommand();
                // An admin also gets rows whose "deleteflag" is set. Other users get only rows
                // where it equals 0, so a row with a NULL flag is left out for them, because NULL
                // = 0 is not true in SQL.
                command.CommandText = (User.Current.IsAdmin ? "SELECT \"ID\" FROM \"vegetotest\" WHERE \"appointmentID\"=@aId" : "SELECT \"ID\" FROM \"vegetotest\" WHERE \"appointmentID\"=@aId AND \"deleteflag\" = 0");
                command.Parameters.AddWithValue("@aId", appointmentID);
                using (FbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) resultIds.Add(reader.GetGuid(0));
                }
            }
            List<VegetoData> result = new List<VegetoData>();
            // The list keeps the order in which the database returned the ids. The query has no
            // ORDER BY, so that order is not fixed.
            foreach (Guid id in resultIds)
                result.Add(new VegetoData(id));
            return result;
        }
    }
}
