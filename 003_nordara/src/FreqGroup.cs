/*
 * Reads group and frequency rows from the application database through Db.AppDataConnection,
 * opening and disposing one connection per call. GetList builds groups from the Producer table.
 * GetFreqList returns the Medicine rows of one group whose start and end are both positive.
 * GetValidFreqGroupList returns only the IDs of groups that have at least one such row. The
 * displayed Name of a group is looked up by its ID, never taken from NameInternal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using EvroRix.Localization;

namespace nordara
{
    class FreqGroup
    {
        public Guid ID { get; set; }
        public string NameInternal { get; set; }

        /// <summary>
        /// Looked up by ID on every read, so groups built by GetValidFreqGroupList, which carry no
        /// NameInternal, still get a name lookup.
        /// </summary>
        public string Name
        {
            get
            {
                return Language.GetProducerString(ID);
            }
        }

        /// <summary>
        /// List and combo controls that display this object show the localised name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        public static FreqGroup[] GetList()
        {
            List<FreqGroup> freqs = new List<FreqGroup>();
            using (FbConnection conn=Db.AppDataConnection)
            {
                FbCommand comm = conn.CreateCommand();
                comm.CommandText = @"SELECT ""id"", ""name"" FROM ""Producer""";
                using (FbDataReader reader = comm.ExecuteReader())
                    while (reader.Read())
                    {
                        freqs.Add(
                           new FreqGroup()
                           {
                               ID = reader.GetGuid(0),
                               NameInternal = reader.GetString(1),
                           });
                    }
            }
            return freqs.ToArray();
        }

        public static Freq[] GetFreqList(Guid groupId)
        {
            List<Freq> freqs = new List<Freq>();
            using (FbConnection conn = Db.AppDataConnection)
            {
                FbCommand comm = conn.CreateCommand();
                // Rows where either bound is zero or negative are left out; GetValidFreqGroupList
                // uses the same filter to decide which groups are valid.
                comm.CommandText = @"SELECT ""id"", ""groupID"", ""name"", ""freqFrom"", ""freqEnd"", ""davoGroup"" FROM ""Medicine"" WHERE ""groupID""=@groupId AND ""freqFrom"" > 0 AND ""freqEnd"" > 0";
                comm.Parameters.AddWithValue("@groupId", groupId);
                using (FbDataReader reader = comm.ExecuteReader())
                    while (reader.Read())
                    {
                        freqs.Add(
                           new Freq()
                           {
                               ID = reader.GetGuid(0),
                               GroupId = reader.GetGuid(1),
                               Name_Internal = reader.GetString(2),
                               Start = reader.GetInt32(3),
                               End = reader.GetInt32(4),
                               SubGroupId = reader.IsDBNull(5) ? Guid.Empty : reader.GetGuid(5),
                           });
                    }
            }
            return freqs.ToArray();
        }

        internal static FreqGroup[] GetValidFreqGroupList()
        {
            List<FreqGroup> freqs = new List<FreqGroup>();
            using (FbConnection conn = Db.AppDataConnection)
            {
                FbCommand comm = conn.CreateCommand();
                // GROUP BY yields one row per groupID, so each group appears once however many
                // frequencies it holds; only ID is filled.
                comm.CommandText = @"SELECT ""groupID"" FROM ""Medicine"" WHERE ""freqFrom"" > 0 AND ""freqEnd"" > 0 GROUP BY ""groupID""";
                using (FbDataReader reader = comm.ExecuteReader())
                    while (reader.Read())
                    {
                        freqs.Add(
                           new FreqGroup()
                           {
                               ID = reader.GetGuid(0),
                           });
                    }
            }
            return freqs.ToArray();
        }
    }
}
