/*
 * Keeps user-defined frequency ranges in the "UserFreq" table. GetList, Create and Remove are
 * static, while Update works on an instance, and each of them opens its own connection. Create
 * takes the id from the caller and returns the object it inserted. Update writes the name, start
 * and end of an existing object back by its Id. Remove deletes the row outright instead of
 * flagging it.
 */
namespace nordara {
    using System;
    using System.Collections.Generic;

    using FirebirdSql.Data.FirebirdClient;

    /// <summary>
    /// A frequency range the user defines, kept in the user database table "UserFreq". Its Id is
    /// what the therapy tables store as "freqID".
    /// </summary>
    public class UserFreq {

        /// <summary>
        /// The setter is private, so outside code cannot change an Id. Only GetList and Create set
        /// it, and each takes the value from a row or from the caller's id.
        /// </summary>
        public Guid Id { get; private set; }
        public string Name { get; set; }
        public int Start { get; set; }
        public int End { get; set; }

        public static IEnumerable<UserFreq> GetList() {
            List<UserFreq> list = new List<UserFreq>();
            using (FbConnection connection = Db.UserDataConnection) {
                FbCommand command = connection.CreateCommand();
                // The ranges come back sorted by name, not by their start or end values.
                command.CommandText = "SELECT \"id\", \"name\", \"start\", \"end\" FROM \"UserFreq\" ORDER BY \"name\"";
                using (FbDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        list.Add(new UserFreq() {
                            Id = reader.GetGuid(0),
                            Name = reader.GetString(1),
                            Start = reader.GetInt32(2),
                            End = reader.GetInt32(3)
                        });
                    }
                }
            }
            return list;
        }

        public static UserFreq Create(Guid id, string name, int start, int end) {
            // The object is built before the insert but returned only after ExecuteNonQuery has
            // run. If the insert throws, the caller gets the exception and no object.
            UserFreq freq = new UserFreq() { Id = id, Name = name, Start = start, End = end };
            using (FbConnection connection = Db.UserDataConnection) {
                FbCommand command = connection.CreateCommand();
                command.CommandText = "INSERT INTO \"UserFreq\" (\"id\", \"name\", \"start\", \"end\") VALUES (@id, @name, @start, @end)";
                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@name", name);
                command.Parameters.AddWithValue("@start", start);
                command.Parameters.AddWithValue("@end", end);
                command.ExecuteNonQuery();
            }
            return freq;
        }

        /// <summary>
        /// Changes made to Name, Start or End stay in memory until this method runs. If the Id is
        /// no longer in the table, nothing is updated and no error is raised.
        /// </summary>
        public void Update() {
            using (FbConnection connection = Db.UserDataConnection) {
                FbCommand command = connection.CreateCommand();
                command.CommandText = "UPDATE \"UserFreq\" SET \"name\" = @name, \"start\" = @start, \"end\" = @end WHERE \"id\" = @id";
                command.Parameters.AddWithValue("@id", Id);
                command.Parameters.AddWithValue("@name", Name);
                command.Parameters.AddWithValue("@start", Start);
                command.Parameters.AddWithValue("@end", End);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// An id that matches no row deletes nothing and raises no error.
        /// </summary>
        public static void Remove(Guid id) {
            using (FbConnection connection = Db.UserDataConnection) {
                FbCommand command = connection.CreateCommand();
                command.CommandText = "DELETE FROM \"UserFreq\" WHERE \"id\" = @id";
                command.Parameters.AddWithValue("@id", id);
                command.ExecuteNonQuery();
            }
        }
    }
}
