/*
 * Checks a remote XML manifest for newer versions of two local Firebird databases, the application
 * data and the user data, and downloads, backs up, installs and rolls back each of them. Check
 * loads the manifest into UpdateInfoXml and compares the versions listed there for ProtocolVersion
 * with the newest row of each database's version table. The Download methods store temp-file paths
 * and the Backup methods store backup paths in private properties. Install, Restore, Delete and
 * RestoreUserData read those paths later, so each must run after the method that sets its path.
 * RestoreUserData copies user tables from the backup file into the current user database, and
 * Dispose removes the downloaded temp files.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Xml;
using FirebirdSql.Data.FirebirdClient;
using iolib;
using language;

namespace nordara.Mivolor
{
    /// <summary>
    /// Paths are held between calls, so one instance has to carry a whole update sequence; on a
    /// fresh instance the restore and delete steps find no path and do nothing.
    /// </summary>
    public class DbUpdate : IDisposable
    {
        /// <summary>
        /// Check reads the manifest from this address, and the response body has to be XML with
        /// LOCALDB/PROTOCOL elements.
        /// </summary>
        public const string CheckUpdateUri = @"http://updates.example/LocalDb/Version/";
        /// <summary>
        /// The Download methods append a file name directly to this base, so it keeps its trailing
        /// slash.
        /// </summary>
        public const string UpdateDirectoryUri = @"http://updates.example/Release/localdb/Update/";

        /// <summary>
        /// версия формата обновления БД 
        /// </summary>
        public Version ProtocolVersion { get; private set; }
        /// <summary>
        /// версия БД приложения
        /// </summary>
        public Version AppDataVersion
        {
            get
            {
                using (FbConnection db = Db.AppDataConnection) {
                    IDbCommand cmd = db.CreateCommand();
                    // Reads the newest row of the version table by date. An empty table makes
                    // ExecuteScalar return null and raises the exception below, while a NULL
                    // vernum comes back as DBNull and fails the string cast instead.
                    cmd.CommandText = "SELECT FIRST 1 \"vernum\" FROM \"version\" ORDER BY \"date\" DESC";
                    object res = cmd.ExecuteScalar();
                    if (res == null) {
                        throw new Exception("Unknown database version");
                    }

                    // Version parsing needs at least major.minor, so a stored value such as "3",
                    // or any non-numeric text, throws here.
                    return new Version((string)res);
                }

            }
        }
        /// <summary>
        /// версия БД пользовательских данных
        /// </summary>
        public Version UserDataVersion
        {
            get
            {
                using (FbConnection db = Db.UserDataConnection) {
                    // Runs the same newest-row query as AppDataVersion, but through GetVersion and
                    // against the user database.
                    return GetVersion(db);
                }
            }
        }
        /// <summary>
        /// xml с данными обновления
        /// </summary>
        public XmlDocument UpdateInfoXml { get; set; }
        /// <summary>
        /// путь файла заготовки обновления БД приложения
        /// </summary>
        private string AppDataUpdateTempPath { get; set; }
        /// <summary>
        /// путь файла заготовки обновления БД пользовательских данных
        /// </summary>
        private string UserDataUpdateTempPath { get; set; }
        /// <summary>
        /// путь файла резервной копии БД приложения
        /// </summary>
        private string AppDataBackupPath { get; set; }
        /// <summary>
        /// путь файла резервной копции БД пользовательских данных
        /// </summary>
        private string UserDataBackupPath { get; set; }

        /// <summary>
        /// конструктор класса
        /// </summary>
        public DbUpdate()
        {
            // The setter is private, so this stays fixed for the instance. Only PROTOCOL elements
            // whose version attribute parses to exactly 1.0 are used: "1.0.0" does not match,
            // because its build part is 0 rather than unset.
            ProtocolVersion = new Version("1.0");
        }

        /// <summary>
        /// удаление временных файлов обновления
        /// </summary>
        public void Dispose()
        {
            // File.Exists is false for a null path, so a Download method that never ran leaves
            // nothing to delete. Backup files are not touched here; the Delete*Backup methods
            // remove them.
            if (File.Exists(AppDataUpdateTempPath)) {
                File.Delete(AppDataUpdateTempPath);
            }

            if (File.Exists(UserDataUpdateTempPath)) {
                File.Delete(UserDataUpdateTempPath);
            }
        }

        /// <summary>
        /// получить версию БД
        /// </summary>
        /// <param name="db">подключение к БД</param>
        private Version GetVersion(FbConnection db)
        {
            // Disposes the connection it is given, so callers hand over a connection they no
            // longer need.
            using (db) {
                IDbCommand cmd = db.CreateCommand();
                cmd.CommandText = "SELECT FIRST 1 \"vernum\" FROM \"version\" ORDER BY \"date\" DESC";
                object res = cmd.ExecuteScalar();
                if (res == null) {
                    throw new Exception("Unknown database version");
                }

                return new Version((string)res);
            }
        }

        /// <summary>
        /// получить xml файл с описанием обновлений
        /// </summary>
        public bool Check()
        {
            // GetResponse throws a WebException on a network or HTTP failure rather than returning
            // false; false comes back only when there is no response stream.
            using (WebResponse webResponse = WebRequest.Create(new Uri(CheckUpdateUri)).GetResponse()) {
                Stream responseStream = webResponse.GetResponseStream();
                if (responseStream == null) {
                    return false;
                }

                // Replaces any earlier manifest. Both GetUpdate methods read this field, so they
                // depend on Check, or on a caller setting UpdateInfoXml, having run first.
                UpdateInfoXml = new XmlDocument();
                UpdateInfoXml.Load(responseStream);
                Version appDataUpdateVersion = GetUpdateAppDataVersion();
                Version userDataUpdateVersion = GetUpdateUserDataVersion();

                // True when either database is behind the manifest. For example, manifest app data
                // 2.4 against local 2.3 gives true without querying the user database, because ||
                // stops at the first true. A null manifest version compares as not newer.
                return appDataUpdateVersion > AppDataVersion ||
                       userDataUpdateVersion > UserDataVersion;
            }
        }

        /// <summary>
        /// получить версию обновления для БД приложения
        /// </summary>
        public Version GetUpdateAppDataVersion()
        {
            // Searches the whole document for PROTOCOL elements under LOCALDB. It takes the first
            // one whose version equals ProtocolVersion and which has an APPDATA child with a
            // version attribute. A PROTOCOL version that is not a valid version string throws
            // instead of being skipped.
            XmlNodeList protocolList = UpdateInfoXml.SelectNodes("//LOCALDB/PROTOCOL");
            if (protocolList == null) {
                return null;
            }
            foreach (XmlNode node in protocolList) {
                if (node.Attributes == null || node.Attributes["version"] == null || new Version(node.Attributes["version"].Value) != ProtocolVersion) {
                    continue;
                }
                XmlNode dbNode = node.SelectSingleNode("APPDATA");
                if (dbNode == null || dbNode.Attributes == null || dbNode.Attributes["version"] == null) {
                    continue;
                }

                // For example, a PROTOCOL with version 1.0 holding an APPDATA element with version
                // 2.4 yields 2.4; null is returned when no element qualifies.
                return new Version(dbNode.Attributes["version"].Value);
            }

            return null;
        }

        /// <summary>
        /// получить версию обновления для БД пользователя
        /// </summary>
        public Version GetUpdateUserDataVersion()
        {
            // Same search as GetUpdateAppDataVersion, but it reads the USERDATA child. The two
            // versions can therefore come from different PROTOCOL elements when one of them lacks
            // a child.
            XmlNodeList protocolList = UpdateInfoXml.SelectNodes("//LOCALDB/PROTOCOL");
            if (protocolList == null) {
                return null;
            }
            foreach (XmlNode node in protocolList) {
                if (node.Attributes == null || node.Attributes["version"] == null || new Version(node.Attributes["version"].Value) != ProtocolVersion) {
                    continue;
                }
                XmlNode dbNode = node.SelectSingleNode("USERDATA");
                if (dbNode == null || dbNode.Attributes == null || dbNode.Attributes["version"] == null) {
                    continue;
                }

                return new Version(dbNode.Attributes["version"].Value);
            }

            return null;
        }

        /// <summary>
        /// загрузить обновление БД приложения
        /// </summary>
        public void DownloadAppDataUpdate()
        {
            // Takes the version from the manifest again, so Check must already have loaded
            // UpdateInfoXml.
            Version appDataVersion = GetUpdateAppDataVersion();
            // GetTempFileName creates an empty file and returns its path; the path is kept for
            // InstallAppDataUpdate and for Dispose, which deletes the file.
            AppDataUpdateTempPath = Path.GetTempFileName();
            using (WebClient webClient = new WebClient()) {
                // The name is the data file name without its extension, an underscore, major.minor
                // of the manifest version and .zzz. For example, AppData.fdb with manifest version
                // 2.4.1 gives AppData_2.4.zzz after the directory URI.
                string uriStr = $"{UpdateDirectoryUri}{Path.GetFileNameWithoutExtension(Db.ApplicationDataFileName)}_{appDataVersion.ToString(2)}.zzz";
                // DownloadFile overwrites the empty temp file and throws a WebException on
                // failure. The temp path stays set either way, so Dispose still removes the file.
                webClient.DownloadFile(new Uri(uriStr), AppDataUpdateTempPath);
            }
        }

        /// <summary>
        /// загрузить обновление БД пользовательских данных
        /// </summary>
        public void DownloadUserDataUpdate()
        {
            // Mirrors DownloadAppDataUpdate for the user database, keeping its own temp path for
            // InstallUserDataUpdate.
            Version userDataVersion = GetUpdateUserDataVersion();
            UserDataUpdateTempPath = Path.GetTempFileName();
            using (WebClient webClient = new WebClient()) {
                string uriStr = $"{UpdateDirectoryUri}{Path.GetFileNameWithoutExtension(Db.UserDataFileName)}_{userDataVersion.ToString(2)}.zzz";
                webClient.DownloadFile(new Uri(uriStr), UserDataUpdateTempPath);
            }
        }

        /// <summary>
        /// выполнить резервное копирование БД приложения
        /// </summary>
        public void BackupAppDataDatabase()
        {
            string dbFileName = Db.GetDbPath(Db.ApplicationDataFileName);
            // The backup sits next to the database file and is named after the data file plus the
            // local time in yyyy-MM-dd_HH-mm-ss form and .backup. File.Copy does not overwrite, so
            // a second backup of the same file within one second throws an IOException.
            string backupFileName = $"{Db.ApplicationDataFileName}_{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")}.backup";
            // The path is kept so RestoreAppDataBackup and DeleteAppDataBackup act on this copy;
            // both find nothing until this method has run.
            AppDataBackupPath = Path.Combine(Path.GetDirectoryName(dbFileName), backupFileName);
            File.Copy(dbFileName, AppDataBackupPath);
        }

        /// <summary>
        /// выполнить резервное копирование БД пользовательских данных
        /// </summary>
        public void BackupUserDataDatabase()
        {
            string dbFileName = Db.GetDbPath(Db.UserDataFileName);
            string backupFileName = $"{Db.UserDataFileName}_{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")}.backup";
            // Same naming scheme as BackupAppDataDatabase. This path is also the file that
            // RestoreUserData opens as its source.
            UserDataBackupPath = Path.Combine(Path.GetDirectoryName(dbFileName), backupFileName);
            File.Copy(dbFileName, UserDataBackupPath);
        }

        /// <summary>
        /// выполнить восстановление БД приложения из резервной копии
        /// </summary>
        public void RestoreAppDataBackup()
        {
            // Releases pooled Firebird connections first, so they do not keep the database file
            // open while it is deleted and replaced. This runs even when there is no backup to
            // restore.
            FbConnection.ClearAllPools();
            string dbFileName = Db.GetDbPath(Db.ApplicationDataFileName);
            // With no backup (none made, or already deleted) the current database file is left as
            // it is.
            if (!File.Exists(AppDataBackupPath)) {
                return;
            }
            if (File.Exists(dbFileName)) {
                File.Delete(dbFileName);
            }

            // Copies rather than moves, so the backup stays until DeleteAppDataBackup removes it.
            File.Copy(AppDataBackupPath, dbFileName);
        }

        /// <summary>
        /// выполнить восстановление БД пользовательских данных из резервной копии
        /// </summary>
        public void RestoreUserDataBackup()
        {
            // Same steps as RestoreAppDataBackup, for the user database and UserDataBackupPath.
            FbConnection.ClearAllPools();
            string dbFileName = Db.GetDbPath(Db.UserDataFileName);
            if (!File.Exists(UserDataBackupPath)) {
                return;
            }
            if (File.Exists(dbFileName)) {
                File.Delete(dbFileName);
            }

            File.Copy(UserDataBackupPath, dbFileName);
        }

        /// <summary>
        /// выполнить удаление резервной копии БД приложения
        /// </summary>
        public void DeleteAppDataBackup()
        {
            // Does nothing when this instance made no backup, since the path is then null.
            if (File.Exists(AppDataBackupPath)) {
                File.Delete(AppDataBackupPath);
            }
        }

        /// <summary>
        /// выполнить удаление резервной копии БД пользовательских данных
        /// </summary>
        public void DeleteUserDataBackup()
        {
            if (File.Exists(UserDataBackupPath)) {
                // Pooled connections are released before the delete, so none of them keeps the
                // backup file open.
                FbConnection.ClearAllPools();
                File.Delete(UserDataBackupPath);
            }
        }

        /// <summary>
        /// выполнить установку обновления БД приложения
        /// </summary>
        public void InstallAppDataUpdate()
        {
            // Pools are cleared and the old file is deleted before decompressing. From here until
            // decompression finishes, the database exists only as the backup, which
            // RestoreAppDataBackup can copy back.
            FbConnection.ClearAllPools();
            string dbFileName = Db.GetDbPath(Db.ApplicationDataFileName);
            if (File.Exists(dbFileName)) {
                File.Delete(dbFileName);
            }

            // Reads the temp file set by DownloadAppDataUpdate, so that method must run first on
            // this instance.
            Utils.DecompressFileLZMA(AppDataUpdateTempPath, dbFileName);
        }

        /// <summary>
        /// выполнить установку обновления БД пользовательских данных
        /// </summary>
        public void InstallUserDataUpdate()
        {
            // Same steps for the user database, reading the temp file from DownloadUserDataUpdate;
            // RestoreUserData can then copy the old user rows into the new file.
            FbConnection.ClearAllPools();
            string dbFileName = Db.GetDbPath(Db.UserDataFileName);
            if (File.Exists(dbFileName)) {
                File.Delete(dbFileName);
            }

            Utils.DecompressFileLZMA(UserDataUpdateTempPath, dbFileName);
        }

        /// <summary>
        /// выполнить восстановление пользовательских данных из резервной копии
        /// </summary>
        public void RestoreUserData()
        {
            // Opens the backup file directly. ServerType=1 selects the FirebirdClient embedded
            // server, and Pooling=false keeps the connection out of the pool after disposal.
            // BackupUserDataDatabase must have set the path first.
            string connStr = $"DataSource=localhost;Dialect=3;Database={UserDataBackupPath};User=SYSDBA;Password=masterkey;ServerType=1;Pooling=false;";
            using (FbConnection backedUpDb = new FbConnection(connStr))
            using (FbConnection currentDb = Db.UserDataConnection) {
                backedUpDb.Open();
                FbCommand cmdRead = backedUpDb.CreateCommand();
                FbCommand cmdWrite = currentDb.CreateCommand();

                // Only User and UserInfo are emptied before copying; every other table receives
                // the backup rows on top of whatever it already holds.
                cmdWrite.CommandText = "DELETE FROM \"User\"";
                cmdWrite.ExecuteNonQuery();
                cmdWrite.CommandText = "DELETE FROM \"UserInfo\"";
                cmdWrite.ExecuteNonQuery();

                // Each step reads all rows of one table from the backup, then inserts them into
                // the current database by position. The SELECT column list and the @p placeholders
                // must therefore match in count and order.
                cmdRead.CommandText = "SELECT \"id\",\"name\",\"pass\",\"active\" FROM \"User\"";
                cmdWrite.CommandText = "INSERT INTO \"User\" (\"id\",\"name\",\"pass\",\"active\") VALUES (@p0,@p1,@p2,@p3)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"userID\",\"email\",\"phone\",\"city\",\"updateTime\" FROM \"UserInfo\"";
                cmdWrite.CommandText = "INSERT INTO \"UserInfo\" (\"userID\",\"email\",\"phone\",\"city\",\"updateTime\") VALUES (@p0,@p1,@p2,@p3,@p4)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"fio\",\"sex\",\"borndate\",\"address\",\"phone\",\"owner\",\"deleteflag\" FROM \"patient\"";
                // The current patient table gets three columns that the backup query does not
                // read; they are written as NULL.
                cmdWrite.CommandText = "INSERT INTO \"patient\" (\"id\",\"fio\",\"sex\",\"borndate\",\"address\",\"phone\",\"owner\",\"deleteflag\",\"weight\",\"BLOOD\",\"GROWTH\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,NULL,NULL,NULL)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));


                // Tables go in this order, so patient and Appointment rows are in place before the
                // rows that carry patientID or appointmentID.
                cmdRead.CommandText = "SELECT \"patientID\",\"resectionID\" FROM \"resection2patient\"";
                cmdWrite.CommandText = "INSERT INTO \"resection2patient\" (\"patientID\",\"resectionID\") VALUES (@p0,@p1)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"patientID\",\"notes\",\"date\",\"deleteflag\" FROM \"Appointment\"";
                cmdWrite.CommandText = "INSERT INTO \"Appointment\" (\"id\",\"patientID\",\"notes\",\"date\",\"deleteflag\") VALUES (@p0,@p1,@p2,@p3,@p4)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"appointmentID\",\"complaintID\" FROM \"AppointmentComplaints\"";
                cmdWrite.CommandText = "INSERT INTO \"AppointmentComplaints\" (\"appointmentID\",\"complaintID\") VALUES (@p0,@p1)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"appointmentID\",\"resectionID\" FROM \"appointment2resection\"";
                cmdWrite.CommandText = "INSERT INTO \"appointment2resection\" (\"appointmentID\",\"resectionID\") VALUES (@p0,@p1)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"appointmentID\",\"organID\",\"graph\",\"pointList\" FROM \"OrganDiagnostic\"";
                cmdWrite.CommandText = "INSERT INTO \"OrganDiagnostic\" (\"appointmentID\",\"organID\",\"graph\",\"pointList\") VALUES (@p0,@p1,@p2,@p3)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"appointmentID\",\"organID\",\"graphMeasure\",\"organMeasure\",\"dt\",\"deleteflag\" FROM \"DiagnosticData\"";
                cmdWrite.CommandText = "INSERT INTO \"DiagnosticData\" (\"appointmentID\",\"organID\",\"graphMeasure\",\"organMeasure\",\"dt\",\"deleteflag\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"ID\",\"appointmentID\",\"organID\",\"graphMeasure\",\"pointX\",\"pointY\",\"dt\",\"deleteflag\" FROM \"LocalizationData\"";
                cmdWrite.CommandText = "INSERT INTO \"LocalizationData\" (\"ID\",\"appointmentID\",\"organID\",\"graphMeasure\",\"pointX\",\"pointY\",\"dt\",\"deleteflag\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"appointmentID\",\"organID\",\"organMeasure\",\"dt\",\"deleteflag\" FROM \"MetaTherapyData\"";
                cmdWrite.CommandText = "INSERT INTO \"MetaTherapyData\" (\"id\",\"appointmentID\",\"organID\",\"organMeasure\",\"dt\",\"deleteflag\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"appointmentID\",\"organID\",\"organMeasure\",\"dt\",\"deleteflag\" FROM \"DiacTherapyData\"";
                cmdWrite.CommandText = "INSERT INTO \"DiacTherapyData\" (\"id\",\"appointmentID\",\"organID\",\"organMeasure\",\"dt\",\"deleteflag\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"ID\",\"appointmentID\",\"organID\",\"processID\",\"date\",\"graphMeasure\",\"organMeasure\",\"deleteflag\" FROM \"vegetotest\"";
                cmdWrite.CommandText = "INSERT INTO \"vegetotest\" (\"ID\",\"appointmentID\",\"organID\",\"processID\",\"date\",\"graphMeasure\",\"organMeasure\",\"deleteflag\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"ID\",\"appointmentID\",\"organID\",\"medName\",\"date\",\"graphMeasure\",\"organMeasure\",\"deleteflag\" FROM \"vegetotestopen\"";
                cmdWrite.CommandText = "INSERT INTO \"vegetotestopen\" (\"ID\",\"appointmentID\",\"organID\",\"medName\",\"date\",\"graphMeasure\",\"organMeasure\",\"deleteflag\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"appID\",\"freqID\",\"start\",\"end\",\"type\",\"time\",\"deleteflag\",\"dispindex\" FROM \"therapy\"";
                cmdWrite.CommandText = "INSERT INTO \"therapy\" (\"appID\",\"freqID\",\"start\",\"end\",\"type\",\"time\",\"deleteflag\",\"dispindex\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                // Any exception in this block skips the rest of it silently, so if therapy_plazma
                // fails, therapy_personal is not copied either.
                try {
                    // таблицы с данными еще может не быть в той версии программы с которой мы пытаемся восстановиться
                    cmdRead.CommandText = "SELECT \"appID\",\"freqID\",\"start\",\"end\",\"type\",\"time\",\"deleteflag\",\"dispindex\" FROM \"therapy_plazma\"";
                    cmdWrite.CommandText = "INSERT INTO \"therapy_plazma\" (\"appID\",\"freqID\",\"start\",\"end\",\"type\",\"time\",\"deleteflag\",\"dispindex\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)";
                    InsertRecords(cmdWrite, GetRecords(cmdRead));

                    cmdRead.CommandText = "SELECT \"appID\",\"freqID\",\"start\",\"end\",\"type\",\"time\",\"deleteflag\",\"dispindex\" FROM \"therapy_personal\"";
                    cmdWrite.CommandText = "INSERT INTO \"therapy_personal\" (\"appID\",\"freqID\",\"start\",\"end\",\"type\",\"time\",\"deleteflag\",\"dispindex\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)";
                    InsertRecords(cmdWrite, GetRecords(cmdRead));
                } catch {
                }

                // A failed insert can leave parameters on cmdWrite; InsertRecords clears them at
                // the start of its next call, so later tables are unaffected.
                try {
                    // the user's own frequencies (nordara.UserFreq) live in the user database too
                    cmdRead.CommandText = "SELECT \"id\",\"name\",\"start\",\"end\" FROM \"UserFreq\"";
                    cmdWrite.CommandText = "INSERT INTO \"UserFreq\" (\"id\",\"name\",\"start\",\"end\") VALUES (@p0,@p1,@p2,@p3)";
                    InsertRecords(cmdWrite, GetRecords(cmdRead));
                } catch {
                }

                // From here on, failures are not caught and propagate out of the method after the
                // earlier tables have already been processed.
                cmdRead.CommandText = "SELECT \"patID\",\"date\",\"freqID\",\"type\",\"time\" FROM \"therapy_request\"";
                cmdWrite.CommandText = "INSERT INTO \"therapy_request\" (\"patID\",\"date\",\"freqID\",\"type\",\"time\") VALUES (@p0,@p1,@p2,@p3,@p4)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"name\",\"text\" FROM \"Diet\"";
                cmdWrite.CommandText = "INSERT INTO \"Diet\" (\"id\",\"name\",\"text\") VALUES (@p0,@p1,@p2)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"patID\",\"oID\",\"dt\",\"Temperature\",\"Humidity\",\"Pulse\",\"ECG_P\",\"ECG_Q\",\"ECG_R\",\"ECG_S\",\"ECG_T\",\"ECG_U\",\"ECG_Pulse\",\"KGS\" FROM \"HPInfoLog\"";
                // Fifteen columns, so InsertRecords binds @p0 through @p14.
                cmdWrite.CommandText = "INSERT INTO \"HPInfoLog\" (\"id\",\"patID\",\"oID\",\"dt\",\"Temperature\",\"Humidity\",\"Pulse\",\"ECG_P\",\"ECG_Q\",\"ECG_R\",\"ECG_S\",\"ECG_T\",\"ECG_U\",\"ECG_Pulse\",\"KGS\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"patID\",\"dt\",\"mark\" FROM \"MarkInfo\"";
                cmdWrite.CommandText = "INSERT INTO \"MarkInfo\" (\"id\",\"patID\",\"dt\",\"mark\") VALUES (@p0,@p1,@p2,@p3)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"taskID\",\"fio\",\"phone\",\"description\",\"date\" FROM \"TaskList\"";
                cmdWrite.CommandText = "INSERT INTO \"TaskList\" (\"taskID\",\"fio\",\"phone\",\"description\",\"date\") VALUES (@p0,@p1,@p2,@p3,@p4)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"patientID\",\"date\",\"dataXML\" FROM \"prnhist\"";
                cmdWrite.CommandText = "INSERT INTO \"prnhist\" (\"id\",\"patientID\",\"date\",\"dataXML\") VALUES (@p0,@p1,@p2,@p3)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"patID\",\"date\",\"med_01\",\"med_02\",\"med_03\",\"med_04\",\"med_05\",\"med_06\",\"med_07\",\"desc_01\",\"desc_02\",\"desc_03\",\"desc_04\",\"desc_05\",\"desc_06\",\"desc_07\" FROM \"proninArhive\"";
                // Seventeen columns, bound as @p0 through @p16.
                cmdWrite.CommandText = "INSERT INTO \"proninArhive\" (\"id\",\"patID\",\"date\",\"med_01\",\"med_02\",\"med_03\",\"med_04\",\"med_05\",\"med_06\",\"med_07\",\"desc_01\",\"desc_02\",\"desc_03\",\"desc_04\",\"desc_05\",\"desc_06\",\"desc_07\") VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                cmdRead.CommandText = "SELECT \"id\",\"text\" FROM \"Advice\"";
                cmdWrite.CommandText = "INSERT INTO \"Advice\" (\"id\",\"text\") VALUES (@p0,@p1)";
                InsertRecords(cmdWrite, GetRecords(cmdRead));

                return;
            }
        }

        /// <summary>
        /// Loads the whole result set into memory as one object array of FieldCount values per row,
        /// with SQL NULLs kept as DBNull.Value. The reader is closed before returning, so the read
        /// command can take new text for the next table.
        /// </summary>
        private static System.Collections.Generic.List<object[]> GetRecords(FbCommand cmd)
        {
            System.Collections.Generic.List<object[]> ret = new System.Collections.Generic.List<object[]>();
            using (FbDataReader reader = cmd.ExecuteReader()) {
                while (reader.Read()) {
                    object[] rowValues = new object[reader.FieldCount];
                    reader.GetValues(rowValues);
                    ret.Add(rowValues);
                }
            }
            return ret;
        }

        private static void InsertRecords(FbCommand cmd, System.Collections.Generic.List<object[]> values)
        {
            if (values.Count <= 0) {
                return;
            }
            // убрать параметры, оставшиеся от предыдущей команды
            cmd.Parameters.Clear();
            for (int i = 0; i < values[0].Length; i++) {
                cmd.Parameters.AddWithValue(string.Format("@p{0}", i), DBNull.Value);
            }

            foreach (object[] record in values) {
                for (int i = 0; i < record.Length; i++) {
                    cmd.Parameters[string.Format("@p{0}", i)].Value = record[i];
                }
                cmd.ExecuteNonQuery();
            }
            // Leaves the command with no parameters, so the next table's INSERT starts without
            // stale bindings.
            cmd.Parameters.Clear();
        }
    }
}
