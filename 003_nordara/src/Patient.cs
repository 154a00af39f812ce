/*
 * Reads and writes patients in the "patient" table through static methods that each open their own
 * connection from Db.UserDataConnection. Sex is stored as a byte. SexToByte and SexFromByte map it
 * to and from 0, 1 and 2, and both throw on any other value, so a single out-of-range "sex" value
 * makes GetPatientList throw for the whole list. Create writes no weight, growth or blood, and
 * GetPatientList reads a NULL in any of those columns as 0. Delete only flags a row, and
 * GetPatientList skips flagged rows.
 */
namespace nordara {
    using System;
    using System.Collections.Generic;

    using FirebirdSql.Data.FirebirdClient;
    using nordara.Mivolor;

    /// <summary>
    /// A row of "patient". Delete only sets "deleteflag"; ClientManagerForm restores or purges.
    /// </summary>
    public class Patient {

        public Guid ID { get; private set; }
        public string Fio { get; set; }
        public Sex Sex { get; set; }
        public DateTime BornDate { get; set; }
        // Never null: Exchange encodes both as they are.
        public string Address { get; set; }
        public string Phone { get; set; }
        public byte Weight { get; set; }
        public byte Growth { get; set; }
        public byte Blood { get; set; }

        /// <summary>
        /// Only the strings get a starting value. Weight, Growth and Blood stay 0, and BornDate
        /// stays DateTime.MinValue until they are set.
        /// </summary>
        public Patient() {
            Fio = string.Empty;
            Address = string.Empty;
            Phone = string.Empty;
        }

        public static byte SexToByte(Sex sex) {
            switch (sex) {
                case Sex.NotSet: return 0;
                case Sex.Men: return 1;
                case Sex.Women: return 2;
            }
            // Reached only by an enum value outside the three named ones, such as (Sex)5.
            throw new ArgumentException(ErrorList.SexValue);
        }

        public static Sex SexFromByte(byte sex) {
            switch (sex) {
                case 0: return Sex.NotSet;
                case 1: return Sex.Men;
                case 2: return Sex.Women;
            }
            // Any byte from 3 upward ends here, so GetPatientList throws on such a row instead of
            // skipping it.
            throw new ArgumentException(ErrorList.SexValue);
        }

        /// <summary>
        /// Patients not flagged deleted, by name.
        /// </summary>
        public static IEnumerable<Patient> GetPatientList() {
            List<Patient> list = new List<Patient>();
            using (FbConnection connection = Db.UserDataConnection) {
                FbCommand command = connection.CreateCommand();
                // The order of the columns fixes the reader indexes below. BLOOD is index 7 and
                // GROWTH is index 8, the reverse of their order in the property list.
                command.CommandText = "SELECT \"id\", \"fio\", \"sex\", \"borndate\", \"address\", \"phone\", \"weight\", \"BLOOD\", \"GROWTH\" FROM \"patient\" WHERE \"deleteflag\" = 0 ORDER BY \"fio\"";
                using (FbDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        list.Add(new Patient() {
                            ID = reader.GetGuid(0),
                            Fio = reader.GetString(1),
                            Sex = SexFromByte(reader.GetByte(2)),
                            BornDate = reader.GetDateTime(3),
                            Address = reader.GetString(4),
                            Phone = reader.GetString(5),
                            Weight = reader.IsDBNull(6) ? (byte)0 : reader.GetByte(6),
                            Blood = reader.IsDBNull(7) ? (byte)0 : reader.GetByte(7),
                            Growth = reader.IsDBNull(8) ? (byte)0 : reader.GetByte(8)
                        });
                    }
                }
            }
            // The whole result is read into a List before it is returned, so the connection is
            // already closed when the caller enumerates it.
            return list;
        }

        /// <summary>
        /// Inserts a new patient owned by the signed-in user and returns its new id.
        /// </summary>
        public static Guid Create(string fio, Sex sex, DateTime bornDate, string address, string phone) {
            Guid id = Guid.NewGuid();
            using (FbConnection connection = Db.UserDataConnection) {
                FbCommand command = connection.CreateCommand();
                command.CommandText = "INSERT INTO \"patient\" (\"id\", \"fio\", \"sex\", \"borndate\", \"address\", \"phone\", \"owner\") VALUES (@id, @fio, @sex, @borndate, @address, @phone, @owner)";
                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@fio", fio);
                command.Parameters.AddWithValue("@sex", SexToByte(sex));
                command.Parameters.AddWithValue("@borndate", bornDate);
                command.Parameters.AddWithValue("@address", address);
                command.Parameters.AddWithValue("@phone", phone);
                // When nobody is signed in, the owner is stored as NULL instead of throwing on
                // User.Current.
                command.Parameters.AddWithValue("@owner", User.Current == null ? (object)DBNull.Value : User.Current.ID);
                command.ExecuteNonQuery();
            }
            return id;
        }

        public static void Delete(Guid id) {
            using (FbConnection connection = Db.UserDataConnection) {
                FbCommand command = connection.CreateCommand();
                // Only the flag changes and the row stays in the table, so GetPatientList stops
                // listing it. An unknown id updates no row and raises no error.
                command.CommandText = "UPDATE \"patient\" SET \"deleteflag\" = 1 WHERE \"id\" = @id";
                command.Parameters.AddWithValue("@id", id);
                command.ExecuteNonQuery();
            }
        }
    }
}
