/*
 * Loads, lists, creates and soft-deletes rows of the DiacTherapyData table in the user database.
 * Each row holds an appointment id, an organ id, a date, a delete flag and a blob of organ
 * measurement points. The blob is read with two GetBytes calls and turned into a list by
 * OrganMeasurePoint.FromBytes. Create takes the bytes already encoded and reads the new row back
 * through the id constructor. Deleting only sets the flag, and GetList hides flagged rows from
 * non-admin users.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;

namespace nordara.Mivolor
{
    public class DiacTherapyData
        : GuidObject
    {
        private Guid _appointmentId;
        private Guid _organId;
        private List<OrganMeasurePoint> _pointList;
        private DateTime _dt;
        public bool IsDeleted;
        public Guid AppointmentID
        {
            get
            {
                return _appointmentId;
            }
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
            get
            {
                return _organId;
            }
            set
            {
                if (value != _organId)
                {
                    _organId = value;
                }
            }
        }
        public List<OrganMeasurePoint> PointList
        {
            get
            {
                return _pointList;
            }
            set
            {
                // Copies each point into a new OrganMeasurePoint, so later changes to the caller's
                // points do not reach this object; a null list throws at value.Count.
                _pointList = new List<OrganMeasurePoint>();
                for (int i = 0; i < value.Count; i++)
                {
                    _pointList.Add(new OrganMeasurePoint(value[i].ID, value[i].Value, value[i].Left, value[i].Top));
                }
            }
        }
        public DateTime Date
        {
            get
            {
                return _dt;
            }
            set
            {
                _dt = value;
            }
        }
        /// <summary>
        /// If no row has this id, the object keeps default values: empty Guids, DateTime.MinValue
        /// and a null PointList.
        /// </summary>
        public DiacTherapyData(Guid id)
        {
            using (FbConnection db = Db.UserDataConnection)
            {
                FbCommand cmd = db.CreateCommand();
                cmd.CommandText = @"SELECT ""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"", ""deleteflag"" FROM ""DiacTherapyData"" WHERE ""id""=@id";
                cmd.Parameters.AddWithValue("@id", id);
                using (FbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // GetBytes with a null buffer returns the blob length, which sizes the
                        // buffer that the second call fills.
                        byte[] buffer = new byte[reader.GetBytes(3, 0L, null, 0, 0)];
                        reader.GetBytes(3, 0L, buffer, 0, buffer.Length);
                        _id = reader.GetGuid(0);
                        _appointmentId = reader.GetGuid(1);
                        _organId = reader.GetGuid(2);
                        _pointList = OrganMeasurePoint.FromBytes(buffer);
                        _dt = reader.GetDateTime(4);
                        // Any nonzero flag byte counts as deleted.
                        IsDeleted = reader.GetByte(5) != 0;
                    }
                }
            }
        }
        /// <summary>
        /// Goes through the PointList setter, so the list passed in is copied rather than kept.
        /// </summary>
        public DiacTherapyData(Guid id, Guid appID, Guid oID, List<OrganMeasurePoint> pList, DateTime dt, byte delFlag)
        {
            _id = id;
            AppointmentID = appID;
            OrganID = oID;
            PointList = pList;
            Date = dt;
            IsDeleted = (delFlag != 0);
        }
        public static DiacTherapyData Create(Guid appointmentID, Guid organID, byte[] pointByteArray, DateTime date)
        {
            var diacTherapyID = Guid.NewGuid();
            using (var db = Db.UserDataConnection)
            {
                var cmd = db.CreateCommand();
                // deleteflag is not supplied, so its value comes from the table definition; the
                // row is then read back to build the returned object.
                cmd.CommandText = @"INSERT INTO ""DiacTherapyData"" (""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"") VALUES (@diacTherapyID, @appointmentID, @organID, @pointList, @dt)";
                cmd.Parameters.AddWithValue("@diacTherapyID", diacTherapyID);
                cmd.Parameters.AddWithValue("@appointmentID", appointmentID);
                cmd.Parameters.AddWithValue("@organID", organID);
                cmd.Parameters.AddWithValue("@pointList", pointByteArray);
                cmd.Parameters.AddWithValue("@dt", date);

                cmd.ExecuteNonQuery();

                return new DiacTherapyData(diacTherapyID);
            }
        }
        public static List<DiacTherapyData> GetList(Guid appointmentID)
        {
            var ret = new List<DiacTherapyData>();
            using (FbConnection db = Db.UserDataConnection)
            {
                FbCommand cmd = db.CreateCommand();
                // Admins also see soft-deleted rows, while other users get only rows with
                // deleteflag 0. Both queries put the newest dt first.
                cmd.CommandText = User.Current.IsAdmin ?
                    @"SELECT ""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"", ""deleteflag"" FROM ""DiacTherapyData"" WHERE ""appointmentID"" = @appointmentID ORDER BY ""dt"" DESC" :
                    @"SELECT ""id"", ""appointmentID"", ""organID"", ""organMeasure"", ""dt"", ""deleteflag"" FROM ""DiacTherapyData"" WHERE ""appointmentID"" = @appointmentID AND ""deleteflag"" = 0 ORDER BY ""dt"" DESC";
                cmd.Parameters.AddWithValue("@appointmentID", appointmentID);
                using (FbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        byte[] buffer = new byte[reader.GetBytes(3, 0L, null, 0, 0)];
                        reader.GetBytes(3, 0L, buffer, 0, buffer.Length);

                        ret.Add(new DiacTherapyData(reader.GetGuid(0), reader.GetGuid(1), reader.GetGuid(2),
                            OrganMeasurePoint.FromBytes(buffer), reader.GetDateTime(4), reader.GetByte(5)));
                    }
                }
                return ret;
            }
        }
        public static void Delete(Guid id)
        {
            using (FbConnection db = Db.UserDataConnection)
            {
                FbCommand cmd = db.CreateCommand();
                // Soft delete: the row stays, so admins can still list it and RestoreUserData
                // still copies it along with its flag.
                cmd.CommandText = @"UPDATE ""DiacTherapyData"" SET ""deleteflag"" = 1 WHERE ""id""=@id";
                cmd.Parameters.AddWithValue("@id", id);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
