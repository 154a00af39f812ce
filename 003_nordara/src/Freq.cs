/*
 * Holds one frequency record (ID, group, start/end range, type and time) and turns it into a
 * CRLF-terminated ASCII "$FREQ:" command line. Name and Description are looked up by ID through
 * the localization layer on every read. GetList reads the catalogue rows from the Medicine table,
 * and Cache builds a dictionary keyed by ID from that list on first access, then keeps it. Time is
 * never read from the database, so it stays 0 until a caller sets it.
 */
namespace nordara {
    using System;
    using System.Collections.Generic;
    using System.Text;

    using System.Data.SqlClient;
    using FirebirdSql.Data;
    using FirebirdSql.Data.FirebirdClient;

    using iolib;

    public class Freq {

        public Guid ID;
        public Guid GroupId;
        public Guid SubGroupId;

        /// <summary>
        /// Filled from the name column or from a user frequency's name; the Name property does not
        /// use it.
        /// </summary>
        public string Name_Internal;
        public string Name {
            get {
                // When the lookup returns null or empty text, the GUID string is used instead, so
                // a displayed name is never blank.
                String name = EvroRix.Localization.Language.GetMedicineNameString(ID);
                if (String.IsNullOrEmpty(name))
                    name = ID.ToString();
                return name;
            }
        }

        public string Description {
            get {
                return EvroRix.Localization.Language.GetMedicineDescriptionString(ID);
            }
        }

        /// <summary>
        /// Type comes from the DAVOFREQTYPE column or from the choice form's combo index.
        /// </summary>
        public int Type;
        public int Start, End;
        public int Time;

        public override string ToString() {
            return this.Name;
        }

        public byte[] GetCommand() {
            // Type is sent minus one, e.g. Type 2, Start 100, End 200, Time 60 gives "$FREQ: 1 100
            // 200 60".
            return Encoding.ASCII.GetBytes(String.Format("$FREQ: {0} {1} {2} {3}\r\n", Type - 1, Start, End, Time));
        }

        public byte[] ResumeCommand(int timeDone) {
            // Sends the remaining time instead of Time; Math.Max stops it at zero, e.g. Time 60
            // with timeDone 45 sends 15, and with timeDone 70 sends 0.
            return Encoding.ASCII.GetBytes(String.Format("$FREQ: {0} {1} {2} {3}\r\n", (Type - 1), Start, End, Math.Max(0, Time - timeDone)));
        }

        #region Static

        private static Dictionary<Guid, Freq> cache = null;
        public static Dictionary<Guid, Freq> Cache {
            get {
                // Built once with no lock and never rebuilt, so later database changes are not
                // seen; Add throws if GetList returns the same ID twice.
                if (cache == null) {
                    cache = new Dictionary<Guid, Freq>();
                    foreach (var freq in GetList()) {
                        cache.Add(freq.ID, freq);
                    }
                }
                return Freq.cache;
            }
        }


        // Получение списка частот из БД
        public static Freq[] GetList() {
            List<Freq> list = new List<Freq>();

            // Columns are read by position below, so the SELECT list order must match indices 0 to
            // 5.
            using (FbConnection connection = Db.AppDataConnection) {
                FbCommand command = connection.CreateCommand();
                // Only rows whose start and end values are above zero are read.
                command.CommandText = "SELECT \"id\", \"groupID\", \"name\", \"freqFrom\", \"freqEnd\", \"DAVOFREQTYPE\" FROM \"Medicine\" WHERE \"freqFrom\" > 0 AND \"freqEnd\" > 0";
                using (FbDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        // SubGroupId and Time keep their default values.
                        list.Add(new Freq() {
                            ID = reader.GetGuid(0),
                            GroupId = reader.GetGuid(1),
                            Name_Internal = reader.GetString(2),
                            Start = reader.GetInt32(3),
                            End = reader.GetInt32(4),
                            Type = reader.GetInt32(5)
                        });
                    }
                }
            }

            return list.ToArray();
        }

        #endregion
    }
}
