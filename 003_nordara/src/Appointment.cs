/*
 * Stores and reads a patient's sessions in the Firebird user database. Each session is an
 * "Appointment" row plus ordered frequency rows in one of three tables: "therapy",
 * "therapy_plazma" or "therapy_personal", chosen by device type through TherapyTable. The Create
 * methods write a session and its rows in one transaction. GetList, FindLast and GetLastCombined
 * rebuild Freq objects from those rows and fill GroupId from Freq.Cache. Complaint links and
 * diagnostic blobs are kept in their own tables, keyed by the session ID. Queries run on a fresh,
 * unpooled connection from Db.UserDataConnection that is disposed inside the same method, so no
 * connection is held between calls.
 */
using nordara.Mivolor;
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace nordara
{
    /// <summary>
    /// An in-memory session. The static methods build instances from database rows, and the
    /// instance members query other tables by ID.
    /// </summary>
    class Appointment
    {
        /// <summary>
        /// Primary key of the "Appointment" row. The therapy tables refer to it as "appID", and
        /// AppointmentComplaints and DiagnosticData refer to it as "appointmentID".
        /// </summary>
        public Guid ID;
        /// <summary>
        /// The patient the session belongs to. Every list and last-session lookup filters on this
        /// value.
        /// </summary>
        public Guid PatientID;
        public DateTime Date;
        /// <summary>
        /// Free text stored in the "notes" column of "Appointment".
        /// </summary>
        public string Epicrise;

        /// <summary>
        /// The session's frequency rows in display order. The Guid constructor leaves it null, and
        /// the Create methods return it empty.
        /// </summary>
        public List<Freq> TherapyList;

        /// <summary>
        /// Writes a session and its rows to "therapy". On success it returns the new object. If any
        /// insert throws, the transaction is rolled back and null is returned, so callers must
        /// check for null rather than catch. A null fList throws inside the try and ends the same
        /// way.
        /// </summary>
        public static Appointment Create(Guid patId, DateTime date, string epicrise, Freq[] fList)
        {
            using (var con = Db.UserDataConnection)
            {
                // BeginTransaction is outside the try block, so if the transaction cannot start,
                // the exception propagates instead of null being returned.
                var tr = con.BeginTransaction();
                var command = con.CreateCommand();
                command.Transaction = tr;
                try
                {
                    // The ID is generated here, before any insert, so it can serve as the "appID"
                    // of the therapy rows inside the same transaction.
                    var guid = Guid.NewGuid();
                    command.CommandText = "INSERT INTO \"Appointment\" (\"id\", \"patientID\", \"notes\", \"date\") VALUES (@appointmentID, @patientID, @notes, @date)";
                    command.Parameters.AddWithValue("@appointmentID", guid);
                    command.Parameters.AddWithValue("@patientID", patId);
                    command.Parameters.AddWithValue("@notes", epicrise);
                    command.Parameters.AddWithValue("@date", date);
                    command.ExecuteNonQuery();

                    var appointment = new Appointment()
                    {
                        ID = guid,
                        PatientID = patId,
                        Date = date,
                        Epicrise = epicrise,
                        TherapyList = new List<Freq>()
                    };

                    // dispindex numbers the stored rows from 1 in list order. GetList, FindLast
                    // and GetLastCombined sort by it to restore that order.
                    int dispindex = 1;

                    command.CommandText = "INSERT INTO \"therapy\" (\"appID\", \"freqID\", \"start\", \"end\", \"type\", \"time\", \"dispindex\", \"deleteflag\") VALUES (@appID, @freqID, @start, @end, @type, @time, @dispindex, 0)";
                    // Entries with an empty ID are skipped and use up no index. For example, with
                    // [A, empty, B], A is stored with dispindex 1 and B with dispindex 2.
                    foreach (var freq in fList.Where(freq => freq.ID != Guid.Empty))
                    {
                        // The command is reused, so the previous statement's parameters are
                        // cleared before each row is bound, including the four Appointment
                        // parameters on the first pass.
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("@appID", appointment.ID);
                        command.Parameters.AddWithValue("@freqID", freq.ID);
                        command.Parameters.AddWithValue("@start", freq.Start);
                        command.Parameters.AddWithValue("@end", freq.End);
                        command.Parameters.AddWithValue("@type", freq.Type);
                        command.Parameters.AddWithValue("@time", freq.Time);
                        command.Parameters.AddWithValue("@dispindex", dispindex++);
                        command.ExecuteNonQuery();
                    }

                    // Commit runs only after every row is inserted. An exception in any insert
                    // leaves neither the session nor its rows stored.
                    tr.Commit();
                    return appointment;
                }
                catch
                {
                    if (tr != null) tr.Rollback();
                    return null;
                }
            }
        }

        /// <summary>
        /// Follows the same steps, rules and null-on-failure result as Create, except that the rows
        /// go to "therapy_plazma". The session row always goes to the shared "Appointment" table.
        /// </summary>
        public static Appointment CreatePlazma(Guid patId, DateTime date, string epicrise, Freq[] fList)
        {
            using (var con = Db.UserDataConnection)
            {
                var tr = con.BeginTransaction();
                var command = con.CreateCommand();
                command.Transaction = tr;
                try
                {
                    var guid = Guid.NewGuid();
                    command.CommandText = "INSERT INTO \"Appointment\" (\"id\", \"patientID\", \"notes\", \"date\") VALUES (@appointmentID, @patientID, @notes, @date)";
                    command.Parameters.AddWithValue("@appointmentID", guid);
                    command.Parameters.AddWithValue("@patientID", patId);
                    command.Parameters.AddWithValue("@notes", epicrise);
                    command.Parameters.AddWithValue("@date", date);
                    command.ExecuteNonQuery();

                    var appointment = new Appointment()
                    {
                        ID = guid,
                        PatientID = patId,
                        Date = date,
                        Epicrise = epicrise,
                        TherapyList = new List<Freq>()
                    };

                    int dispindex = 1;

                    // Only the table name differs from Create. The columns, the fixed deleteflag
                    // of 0 and the dispindex numbering are the same.
                    command.CommandText = "INSERT INTO \"therapy_plazma\" (\"appID\", \"freqID\", \"start\", \"end\", \"type\", \"time\", \"dispindex\", \"deleteflag\") VALUES (@appID, @freqID, @start, @end, @type, @time, @dispindex, 0)";
                    foreach (var freq in fList.Where(freq => freq.ID != Guid.Empty))
                    {
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("@appID", appointment.ID);
                        command.Parameters.AddWithValue("@freqID", freq.ID);
                        command.Parameters.AddWithValue("@start", freq.Start);
                        command.Parameters.AddWithValue("@end", freq.End);
                        command.Parameters.AddWithValue("@type", freq.Type);
                        command.Parameters.AddWithValue("@time", freq.Time);
                        command.Parameters.AddWithValue("@dispindex", dispindex++);
                        command.ExecuteNonQuery();
                    }

                    tr.Commit();
                    return appointment;
                }
                catch
                {
                    if (tr != null) tr.Rollback();
                    return null;
                }
            }
        }

        /// <summary>
        /// Follows the same steps, rules and null-on-failure result as Create, except that the rows
        /// go to "therapy_personal".
        /// </summary>
        public static Appointment CreatePersonal(Guid patId, DateTime date, string epicrise, Freq[] fList)
        {
            using (var con = Db.UserDataConnection)
            {
                var tr = con.BeginTransaction();
                var command = con.CreateCommand();
                command.Transaction = tr;
                try
                {
                    var guid = Guid.NewGuid();
                    command.CommandText = "INSERT INTO \"Appointment\" (\"id\", \"patientID\", \"notes\", \"date\") VALUES (@appointmentID, @patientID, @notes, @date)";
                    command.Parameters.AddWithValue("@appointmentID", guid);
                    command.Parameters.AddWithValue("@patientID", patId);
                    command.Parameters.AddWithValue("@notes", epicrise);
                    command.Parameters.AddWithValue("@date", date);
                    command.ExecuteNonQuery();

                    var appointment = new Appointment()
                    {
                        ID = guid,
                        PatientID = patId,
                        Date = date,
                        Epicrise = epicrise,
                        TherapyList = new List<Freq>()
                    };

                    int dispindex = 1;

                    command.CommandText = "INSERT INTO \"therapy_personal\" (\"appID\", \"freqID\", \"start\", \"end\", \"type\", \"time\", \"dispindex\", \"deleteflag\") VALUES (@appID, @freqID, @start, @end, @type, @time, @dispindex, 0)";
                    foreach (var freq in fList.Where(freq => freq.ID != Guid.Empty))
                    {
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("@appID", appointment.ID);
                        command.Parameters.AddWithValue("@freqID", freq.ID);
                        command.Parameters.AddWithValue("@start", freq.Start);
                        command.Parameters.AddWithValue("@end", freq.End);
                        command.Parameters.AddWithValue("@type", freq.Type);
                        command.Parameters.AddWithValue("@time", freq.Time);
                        command.Parameters.AddWithValue("@dispindex", dispindex++);
                        command.ExecuteNonQuery();
                    }

                    tr.Commit();
                    return appointment;
                }
                catch
                {
                    if (tr != null) tr.Rollback();
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns every session of the patient, newest date first, each with its rows from all
        /// three therapy tables. All appointments are read before any therapy query, because the
        /// command is reused and each reader is disposed before the next ExecuteReader. A patient
        /// with no sessions yields an empty array.
        /// </summary>
        public static Appointment[] GetList(Guid patId)
        {
            var retList = new List<Appointment>();

            using (var con = Db.UserDataConnection)
            {
                var command = con.CreateCommand();
                command.CommandText = "SELECT \"id\", \"patientID\", \"date\", \"notes\", \"deleteflag\" FROM \"Appointment\" WHERE \"patientID\" = @patID ORDER BY \"date\" DESC";
                command.Parameters.AddWithValue("@patID", patId);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retList.Add(new Appointment
                        {
                            ID = reader.GetGuid(0),
                            PatientID = reader.GetGuid(1),
                            Date = reader.GetDateTime(2),
                            Epicrise = reader.GetString(3),
                            TherapyList = new List<Freq>()
                        });
                    }
                }

                // Rows are appended table by table in this order: "therapy", then
                // "therapy_personal", then "therapy_plazma". dispindex orders rows only within one
                // table, so the rows of one table never interleave with another's.
                command.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\" FROM \"therapy\" WHERE \"appID\" = @appID ORDER BY \"dispindex\"";

                foreach (var app in retList)
                {
                    // Clear also drops @patID from the first query, so @appID is the only
                    // parameter bound here.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@appID", app.ID);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GroupId is taken from Freq.Cache when the frequency ID is present
                            // there; otherwise it is Guid.Empty.
                            app.TherapyList.Add(new Freq
                            {
                                ID = reader.GetGuid(0),
                                GroupId = Freq.Cache.ContainsKey(reader.GetGuid(0)) ? Freq.Cache[reader.GetGuid(0)].GroupId : Guid.Empty,
                                Start = reader.GetInt32(1),
                                End = reader.GetInt32(2),
                                Type = reader.GetByte(3),
                                Time = reader.GetInt32(4)
                            });
                        }
                    }
                }

                command.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\" FROM \"therapy_personal\" WHERE \"appID\" = @appID ORDER BY \"dispindex\"";

                foreach (var app in retList)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@appID", app.ID);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            app.TherapyList.Add(new Freq
                            {
                                ID = reader.GetGuid(0),
                                GroupId = Freq.Cache.ContainsKey(reader.GetGuid(0)) ? Freq.Cache[reader.GetGuid(0)].GroupId : Guid.Empty,
                                Start = reader.GetInt32(1),
                                End = reader.GetInt32(2),
                                Type = reader.GetByte(3),
                                Time = reader.GetInt32(4)
                            });
                        }
                    }
                }

                command.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\" FROM \"therapy_plazma\" WHERE \"appID\" = @appID ORDER BY \"dispindex\"";

                foreach (var app in retList)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@appID", app.ID);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            app.TherapyList.Add(new Freq
                            {
                                ID = reader.GetGuid(0),
                                GroupId = Freq.Cache.ContainsKey(reader.GetGuid(0)) ? Freq.Cache[reader.GetGuid(0)].GroupId : Guid.Empty,
                                Start = reader.GetInt32(1),
                                End = reader.GetInt32(2),
                                Type = reader.GetByte(3),
                                Time = reader.GetInt32(4)
                            });
                        }
                    }
                }
            }

            return retList.ToArray();
        }

        /// <summary>
        /// Loads all of the patient's sessions newest first, each with its rows from one table, and
        /// returns the first session that has at least one row there. Example: sessions dated the
        /// 3rd (no rows in this table), the 2nd (two rows) and the 1st (one row) return the 2nd.
        /// Returns null when the patient has no sessions or no session has rows in the table.
        /// </summary>
        private static Appointment FindLast(Guid patId, string freqTableName)
        {
            List<Appointment> retList = new List<Appointment>();

            using (FbConnection con = Db.UserDataConnection)
            {
                var command = con.CreateCommand();
                command.CommandText = "SELECT \"id\", \"patientID\", \"date\", \"notes\", \"deleteflag\" FROM \"Appointment\" WHERE \"patientID\" = @patID ORDER BY \"date\" DESC";
                command.Parameters.AddWithValue("@patID", patId);
                using (FbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retList.Add(new Appointment
                        {
                            ID = reader.GetGuid(0),
                            PatientID = reader.GetGuid(1),
                            Date = reader.GetDateTime(2),
                            Epicrise = reader.GetString(3),
                            TherapyList = new List<Freq>()
                        });
                    }
                }

                // With no sessions there is nothing to match, so the per-session queries are
                // skipped.
                if (retList.Count <= 0) return null;

                // The parameter is added once with a placeholder value, and each pass below
                // changes only its Value.
                command.Parameters.AddWithValue("@appID", Guid.Empty);

                foreach (var app in retList)
                {
                    // A table name cannot be bound as a parameter, so it is spliced into the SQL
                    // text. The callers in this class pass either the fixed names from
                    // TherapyTable or literals.
                    command.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\" FROM \"" + freqTableName +"\" WHERE \"appID\" = @appID ORDER BY \"dispindex\"";
                    command.Parameters["@appID"].Value = app.ID;

                    using (FbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            app.TherapyList.Add(new Freq
                            {
                                ID = reader.GetGuid(0),
                                GroupId = Freq.Cache.ContainsKey(reader.GetGuid(0)) ? Freq.Cache[reader.GetGuid(0)].GroupId : Guid.Empty,
                                Start = reader.GetInt32(1),
                                End = reader.GetInt32(2),
                                Type = reader.GetByte(3),
                                Time = reader.GetInt32(4)
                            });
                        }
                    }
                }

                // retList is still in date-descending order here, so the first session with rows
                // is the newest one that has any.
                foreach (var app in retList)
                {
                    if (app.TherapyList.Count > 0)
                        return app;
                }

                return null;
            }
        }

        /// <summary>
        /// The therapy table of a device type: plasma and Personal devices have their own, the
        /// frequency generators share "therapy". Create, GetLast and HistoryForm pick by it.
        /// </summary>
        internal static string TherapyTable(iolib.DeviceDescription.InterfaceType type)
        {
            switch (type)
            {
                case iolib.DeviceDescription.InterfaceType.BinaryPlazma: return "therapy_plazma";
                case iolib.DeviceDescription.InterfaceType.BinaryPersonal: return "therapy_personal";
                default: return "therapy";
            }
        }

        /// <summary>
        /// Stores a session with the Create* of the device type's table.
        /// </summary>
        internal static Appointment Create(iolib.DeviceDescription.InterfaceType type, Guid patId, DateTime date, string epicrise, Freq[] fList)
        {
            // Dispatches on the table name, so this stays in step with TherapyTable. Any name
            // without its own case here falls through to the plain Create and "therapy".
            switch (TherapyTable(type))
            {
                case "therapy_plazma": return CreatePlazma(patId, date, epicrise, fList);
                case "therapy_personal": return CreatePersonal(patId, date, epicrise, fList);
                default: return Create(patId, date, epicrise, fList);
            }
        }

        /// <summary>
        /// The newest session with rows in the device type's table, or null.
        /// </summary>
        internal static Appointment GetLast(iolib.DeviceDescription.InterfaceType type, Guid patId)
        {
            return FindLast(patId, TherapyTable(type));
        }

        /// <summary>
        /// Reads only the frequency-generator table. This gives the same result as GetLast(type)
        /// for any type other than the plasma and Personal ones.
        /// </summary>
        public static Appointment GetLast(Guid patId)
        {
            return FindLast(patId, "therapy");
        }

        /// <summary>
        /// Newest session that has rows in "therapy_plazma", or null.
        /// </summary>
        public static Appointment GetLastPlazma(Guid patId)
        {
            return FindLast(patId, "therapy_plazma");
        }

        /// <summary>
        /// Newest session that has rows in "therapy_personal", or null.
        /// </summary>
        public static Appointment GetLastPersonal(Guid patId)
        {
            return FindLast(patId, "therapy_personal");
        }

        /// <summary>
        /// Takes only the single newest session (FIRST 1) and gathers its rows from all three
        /// tables in this order: "therapy", then "therapy_plazma", then "therapy_personal". This
        /// order differs from GetList. Unlike FindLast, it returns that session even when no table
        /// has rows for it, and it returns null only when the patient has no sessions.
        /// </summary>
        public static Appointment GetLastCombined(Guid patId)
        {
            Appointment retApp = null;

            using (var con = Db.UserDataConnection)
            {
                var command = con.CreateCommand();
                command.CommandText = "SELECT FIRST 1 \"id\", \"patientID\", \"date\", \"notes\", \"deleteflag\" FROM \"Appointment\" WHERE \"patientID\" = @patID ORDER BY \"date\" DESC";
                command.Parameters.AddWithValue("@patID", patId);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        retApp = new Appointment
                        {
                            ID = reader.GetGuid(0),
                            PatientID = reader.GetGuid(1),
                            Date = reader.GetDateTime(2),
                            Epicrise = reader.GetString(3),
                            TherapyList = new List<Freq>()
                        };
                    }

                    // Returning inside the using blocks still disposes the reader and the
                    // connection.
                    if (retApp == null)
                        return null;
                }

                // One @appID binding serves all three therapy queries, and only CommandText
                // changes between them.
                command.Parameters.AddWithValue("@appID", retApp.ID);

                command.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\" FROM \"therapy\" WHERE \"appID\" = @appID ORDER BY \"dispindex\"";

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retApp.TherapyList.Add(new Freq
                        {
                            ID = reader.GetGuid(0),
                            GroupId = Freq.Cache.ContainsKey(reader.GetGuid(0)) ? Freq.Cache[reader.GetGuid(0)].GroupId : Guid.Empty,
                            Start = reader.GetInt32(1),
                            End = reader.GetInt32(2),
                            Type = reader.GetByte(3),
                            Time = reader.GetInt32(4)
                        });
                    }
                }

                command.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\" FROM \"therapy_plazma\" WHERE \"appID\" = @appID ORDER BY \"dispindex\"";

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retApp.TherapyList.Add(new Freq
                        {
                            ID = reader.GetGuid(0),
                            GroupId = Freq.Cache.ContainsKey(reader.GetGuid(0)) ? Freq.Cache[reader.GetGuid(0)].GroupId : Guid.Empty,
                            Start = reader.GetInt32(1),
                            End = reader.GetInt32(2),
                            Type = reader.GetByte(3),
                            Time = reader.GetInt32(4)
                        });
                    }
                }

                command.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\" FROM \"therapy_personal\" WHERE \"appID\" = @appID ORDER BY \"dispindex\"";

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        retApp.TherapyList.Add(new Freq
                        {
                            ID = reader.GetGuid(0),
                            GroupId = Freq.Cache.ContainsKey(reader.GetGuid(0)) ? Freq.Cache[reader.GetGuid(0)].GroupId : Guid.Empty,
                            Start = reader.GetInt32(1),
                            End = reader.GetInt32(2),
                            Type = reader.GetByte(3),
                            Time = reader.GetInt32(4)
                        });
                    }
                }
            }

            return retApp;
        }

        /// <summary>
        /// Used by the object initializers in the static loaders, which set every field themselves.
        /// </summary>
        public Appointment()
        {
        }

        /// <summary>
        /// Loads only the "Appointment" row, so TherapyList stays null. Throws an Exception
        /// carrying ErrorList.NoData when no row has this ID. The column order differs from the
        /// other SELECTs: notes is index 2 and date is index 3.
        /// </summary>
        public Appointment(Guid appointmentId)
        {
            using (var con = Db.UserDataConnection)
            {
                var command = con.CreateCommand();
                command.CommandText = "SELECT \"id\", \"patientID\", \"notes\", \"date\" FROM \"Appointment\" WHERE \"id\" = @appointmentID";
                command.Parameters.AddWithValue("@appointmentID", appointmentId);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new Exception(ErrorList.NoData);

                    this.ID = reader.GetGuid(0);
                    this.PatientID = reader.GetGuid(1);
                    this.Epicrise = reader.GetString(2);
                    this.Date = reader.GetDateTime(3);
                }
            }
        }

        /// <summary>
        /// Each get runs a new query, so repeated reads go to the database again and see the
        /// current links. The collected IDs are passed to Complaint.GetList after this connection
        /// is disposed. With no links, an empty list is passed.
        /// </summary>
        public List<Complaint> ComplaintList
        {
            get
            {
                var cmplIDs = new List<Guid>();
                using (var con = Db.UserDataConnection)
                {
                    var command = con.CreateCommand();
                    command.CommandText = "SELECT \"complaintID\" FROM \"AppointmentComplaints\" WHERE \"appointmentID\" = @appointmentID";
                    command.Parameters.AddWithValue("@appointmentID", this.ID);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cmplIDs.Add(reader.GetGuid(0));
                        }
                    }
                }
                return Complaint.GetList(cmplIDs);
            }
        }

        /// <summary>
        /// Copies each DiagnosticData row into an object array: organ ID, graph blob, point blob,
        /// timestamp, and deleteflag as a bool (any nonzero byte becomes true). This index layout
        /// must match the casts in FillList.
        /// </summary>
        private static void ReadSqlReader(ICollection<object[]> tmpList, System.Data.IDataReader dr)
        {
            while (dr.Read())
            {
                // GetBytes with a null buffer returns the field's total length, which sizes the
                // arrays. The next two calls copy the bytes. An empty blob gives a zero-length
                // array.
                int blobGSize = (int)dr.GetBytes(1, 0, null, 0, 0);
                int blobMSize = (int)dr.GetBytes(2, 0, null, 0, 0);
                var blobG = new byte[blobGSize];
                var blobM = new byte[blobMSize];

                dr.GetBytes(1, 0, blobG, 0, blobG.Length);
                dr.GetBytes(2, 0, blobM, 0, blobM.Length);

                tmpList.Add(new object[] { dr.GetGuid(0), blobG, blobM, dr.GetDateTime(3), dr.GetByte(4) != 0 });
            }
        }

        /// <summary>
        /// Turns the buffered arrays into OrganDiagnosticData objects in the same order. The blobs
        /// are decoded with OrganMeasureGraph.FromBytes and OrganMeasurePoint.FromBytes. The casts
        /// throw if ReadSqlReader's layout changes.
        /// </summary>
        private static void FillList(List<object[]> tmpList, List<OrganDiagnosticData> retList)
        {
            int count = tmpList.Count;
            for (int i = 0; i < count; i++)
            {
                retList.Add(new OrganDiagnosticData
                (
                    new Organ((Guid)tmpList[i][0], false),
                    OrganMeasureGraph.FromBytes((byte[])tmpList[i][1]),
                    OrganMeasurePoint.FromBytes((byte[])tmpList[i][2]),
                    (DateTime)tmpList[i][3],
                    (bool)tmpList[i][4]
                ));
            }
        }

        /// <summary>
        /// Returns the session's diagnostic measurements, newest "dt" first. Rows are buffered raw
        /// while the reader is open and converted by FillList only after the connection has been
        /// disposed.
        /// </summary>
        public List<OrganDiagnosticData> GetDiagnosticData()
        {
            var tmpList = new List<object[]>();

            var retList = new List<OrganDiagnosticData>();
            using (var con = Db.UserDataConnection)
            {
                var command = con.CreateCommand();
                // Admins also get rows with a nonzero deleteflag, while other users get only rows
                // with deleteflag = 0. In both cases the flag is carried into each
                // OrganDiagnosticData.
                command.CommandText = User.Current.IsAdmin ?
                    "SELECT \"organID\", \"graphMeasure\", \"organMeasure\", \"dt\", \"deleteflag\" FROM \"DiagnosticData\" WHERE \"appointmentID\" = @appointmentID ORDER BY \"dt\" DESC"
                    :
                    "SELECT \"organID\", \"graphMeasure\", \"organMeasure\", \"dt\", \"deleteflag\" FROM \"DiagnosticData\" WHERE \"appointmentID\" = @appointmentID AND \"deleteflag\" = 0 ORDER BY \"dt\" DESC";
                command.Parameters.AddWithValue("@appointmentID", this.ID);
                using (var reader = command.ExecuteReader())
                {
                    ReadSqlReader(tmpList, reader);
                }
            }
            FillList(tmpList, retList);
            return retList;
        }

        /// <summary>
        /// Replaces the complaint links: all existing links are deleted, then the given IDs are
        /// inserted, in one transaction. An empty list clears every link. A duplicate ID is
        /// inserted twice unless a table constraint rejects it, which keeps the old links.
        /// </summary>
        public void SetComplaintList(List<Guid> complaintList)
        {
            using (var con = Db.UserDataConnection)
            {
                var command = con.CreateCommand();
                command.Transaction = con.BeginTransaction();
                command.CommandText = "DELETE FROM \"AppointmentComplaints\" WHERE \"appointmentID\" = @appointmentID";
                command.Parameters.AddWithValue("@appointmentID", this.ID);
                command.ExecuteNonQuery();

                command.CommandText = "INSERT INTO \"AppointmentComplaints\" (\"appointmentID\", \"complaintID\") VALUES (@appointmentID, @complaintID)";
                foreach (var cID in complaintList)
                {
                    // Clear also removes @appointmentID, so it is added again alongside each
                    // complaint ID.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@appointmentID", this.ID);
                    command.Parameters.AddWithValue("@complaintID", cID);
                    command.ExecuteNonQuery();
                }
                command.Transaction.Commit();
            }
        }

        /// <summary>
        /// Inserts one DiagnosticData row for session aId and organ oId, holding two serialized
        /// measurement blobs. It uses no explicit transaction, and the insert lists no deleteflag
        /// column. GetDiagnosticData reads graph back as column 1 and points as column 2.
        /// </summary>
        public static void SetAppointmentDiagnosticData(Guid aId, Guid oId, byte[] graph, byte[] points, DateTime date)
        {
            using (FbConnection con = Db.UserDataConnection)
            {
                var command = con.CreateCommand();
                command.CommandText = "INSERT INTO \"DiagnosticData\" (\"appointmentID\", \"organID\", \"graphMeasure\", \"organMeasure\", \"dt\") VALUES (@appointmentID, @organID, @graphMeasure, @organMeasure, @dt)";
                command.Parameters.AddWithValue("@appointmentID", aId);
                command.Parameters.AddWithValue("@organID", oId);
                command.Parameters.AddWithValue("@graphMeasure", graph);
                command.Parameters.AddWithValue("@organMeasure", points);
                command.Parameters.AddWithValue("@dt", date);
                command.ExecuteNonQuery();
            }
        }
    }
}
