using FirebirdSql.Data.FirebirdClient;
using System;

namespace nordara
{
    /// <summary>
    /// Статический класс управляющий БД
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Имя файла БД пользовательских данных во внутреннем формате Firebird
        /// </summary>
        public static string UserDataFileName { get; set; }
        /// <summary>
        /// Имя файла БД внутренних данных во внутреннем формате Firebird
        /// </summary>
        public static string ApplicationDataFileName { get; set; }
        /// <summary>
        /// Строка подключения к БД пользовательских данных
        /// </summary>
        private static string UserDataConnectionString { get; set; }
        /// <summary>
        /// Строка подключения к БД внутренних данных (ReadOnly)
        /// </summary>
        private static string ApplicationDataConnectionString { get; set; }
        /// <summary>
        /// Both connection strings are fixed when the type is first used. Changing the FileName
        /// properties afterwards does not change which files are opened.
        /// </summary>
        static Db()
        {
            UserDataFileName = "CYVOTRO_USERDATA.FDB";
            ApplicationDataFileName = "CYVOTRO_APPDATA.FDB";

            // ServerType=1 selects the embedded Firebird engine, so the database file is opened
            // in-process from the local path. No pooling: the client's parallel pool clean-up hangs
            // embedded Firebird on Mono.
            UserDataConnectionString = string.Format("DataSource=localhost;Dialect=3;Database={0};User=SYSDBA;Password=masterkey;ServerType=1;Pooling=false;", GetDbPath(UserDataFileName));
            ApplicationDataConnectionString = string.Format("DataSource=localhost;Dialect=3;Database={0};User=SYSDBA;Password=masterkey;ServerType=1;Pooling=false;", GetDbPath(ApplicationDataFileName));
        }

        /// <summary>
        /// Подключение к БД внутренних данных (ReadOnly!)
        /// </summary>
        public static FbConnection AppDataConnection
        {
            get
            {
                FbConnection con = new FbConnection(ApplicationDataConnectionString);
                con.Open();
                return con;
            }
        }
        /// <summary>
        /// Подключение к БД пользовательских данных
        /// </summary>
        public static FbConnection UserDataConnection
        {
            get
            {
                FbConnection con = new FbConnection(UserDataConnectionString);
                con.Open();
                return con;
            }
        }

        /// <summary>
        /// версия БД
        /// </summary>
        /// <returns></returns>
        public static Version GetVersion()
        {
            using (var con = AppDataConnection)
            {
                var command = con.CreateCommand();
                // The newest row by "date" determines the version.
                command.CommandText = "SELECT FIRST 1 \"vernum\" FROM \"version\" ORDER BY \"date\" DESC";
                object dbVer = command.ExecuteScalar();
                // With no rows, ExecuteScalar returns null, so an empty version table throws. The
                // value is expected to be a string that Version can parse.
                if (dbVer == null)
                    throw new Exception("Unknown database version");
                return new Version((string)dbVer);
            }
        }

        #region Utilities

        /// <summary>
        /// The path is built under the root of the system drive, not the application folder. For
        /// example, with the system directory at C:\Windows\system32 the root is C:\. Mono has no
        /// system directory (empty), so the root there is /.
        /// </summary>
        public static string GetDbPath(string fileName)
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetPathRoot(Environment.SystemDirectory.Length > 0 ? Environment.SystemDirectory : "/"), "Cyvotro corporate\\Common\\Database"), fileName);
        }

        #endregion
    }
}
