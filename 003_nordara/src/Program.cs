/*
 * Runs the application's startup as a chain of gates. Main checks for an application update,
 * refreshes shortcuts, loads parameters, opens a device and loads a language, and updates the
 * databases if it is online. It then needs licence acceptance, admin credentials, a login and an
 * active user and device before it runs the main form, and a failed gate returns from Main, so the
 * main window never opens. DeviceSerial is set when the device opens and is reused as the language
 * salt and in the startup and registration steps. Reporting and optional network failures are
 * swallowed so they never stop startup.
 */
using System;
using System.IO;
using System.Data;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Reflection;
using language;

using System.Net;
using System.Xml;
using nordara.Mivolor;
using System.Net.NetworkInformation;
using FirebirdSql.Data.FirebirdClient;
using System.Security.Cryptography;
using iolib;
using cyvotro.dcnls;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using EvroRix.Localization;
using IWshRuntimeLibrary;
using EvroRix.Updater.Classes;
using File = System.IO.File;

namespace nordara
{
    static class Program
    {
        /// <summary>
        /// Base of the update server address; CheckUpdates appends the release folder,
        /// m_productName and the version file name to it.
        /// </summary>
        private static string m_updateServer = "http://appserver.example";
        private static string m_productName = "davo";
        /// <summary>
        /// Directory search pattern for old shortcut files whose names start with DAVO;
        /// ClearAndCreateShortcuts deletes every match except one named exactly m_NewShortcutName.
        /// </summary>
        private const string m_LinkSearchPattern = "DAVO?*.lnk";
        /// <summary>
        /// The only shortcut name that is kept. It is compared case-insensitively, so "davo.LNK"
        /// also counts as already present.
        /// </summary>
        private const string m_NewShortcutName = "DAVO.lnk";

        /// <summary>
        /// Marker file next to the executable whose existence means the licence was accepted;
        /// ShowLicenceForm creates it after a Yes answer. Changing the name makes every user accept
        /// again, because the new file won't exist yet.
        /// </summary>
        public static string CurrentLicencePidFile { get; set; } = "licence_2018.accepted";

        /// <summary>
        /// Cleared by the /help switch and by accepting an update in CheckUpdates.
        /// </summary>
        private static bool m_continueStartup = true;
        /// <summary>
        /// Cleared by the /ignore-update switch; CheckUpdates returns at once when it is false.
        /// </summary>
        private static bool m_checkUpdates = true;

        private static bool m_debugUpdate = false;

        /// <summary>
        /// Serial number of device that has responded
        /// </summary>
        private static string DeviceSerial { get; set; }
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Exceptions on the UI thread go to Application_ThreadException, which reports them
            // and exits, instead of the default error dialog.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            // IsUpdateNeeded is evaluated only when UseInternet is true. When an update is needed,
            // this returns after launching the updater, before shortcuts, parameters or the device
            // are touched.
            if (UpdateApp.UseInternet && IsUpdateNeeded())
            {
                //Start updater
                StartUpdater();
                return;
            }

            UpdateShortcuts();

            // Checked once and reused later to skip the database update and the registration check
            // when offline.
            bool canContactHost = Utils.IsInternetConnection();

            Parameters.Load();

            //========================
            //Device initialization
            //========================
            if (!InitializeDevice())
            {
                MessageBox.Show("Cyvotro device not found. Check device connection and try again.", "Device not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            //========================

            //========================
            //Language initialization
            //========================
            if (!InitializeLanguageAsync(DeviceSerial, canContactHost))
            {
                // The language step needs DeviceSerial, which only InitializeDevice sets, so the
                // device must be opened first. Most failure paths in the language step have
                // already shown their own message.
                return;
            }
            //========================

            if (canContactHost)
            {
                //========================
                //Database update
                //========================
                //Check update
                try
                {
                    // The DbUpdate is disposed after both the check and any update have finished,
                    // including when either throws.
                    using (DbUpdate dbUpdate = new DbUpdate())
                    {
                        if (dbUpdate.Check())
                        {
                            //Actual update
                            UpdateDb(dbUpdate);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed check or update is reported, and startup goes on with the existing
                    // databases.
                    MailBugReport(ex);
                }
                //========================
            }
            //========================
            //Licence initialization
            //========================
            if (!ShowLicenceForm())
                return;
            //========================
            //Splash initialization
            //========================
            cyvotro.dcnls.SplashScreen_v2.StartSplash();
            // Keeps the splash visible for a fixed three seconds, blocking the UI thread
            // meanwhile.
            System.Threading.Thread.Sleep(3000);
            cyvotro.dcnls.SplashScreen_v2.CloseSplash();

            //=========================
            //Initializing app security config
            //=========================
            if (!CheckAdminCredentials())
                return;
            
            //=========================
            //Login
            //=========================
            if (!AuthenticateUser())
                return;
            // Sent only after a successful login, because it reads registry info from
            // User.Current; failures are ignored inside.
            MailStartupReport(DeviceSerial);

            //=========================
            //First usage window in master account
            //=========================
            if (User.Current.IsMasterUser)
            {
                // Shown on every startup for the master user; the dialog result is not checked.
                FirstLaunchForm_v2 frm = new FirstLaunchForm_v2();
                frm.ShowDialog();
            }

            //=========================
            //Check if user is active
            //=========================
            if (!User.Current.IsActive)
            {
                MessageBox.Show(EvroRix.Localization.Language.GetInterfaceString("userBlocked"));
                return;
            }

            //===================================
            //Check device is active and not blocked
            //===================================
            var status = Device.Instance.GetStatus();
            // A blocked device is refused even if it is also active or in unlimited mode.
            if (status.IsBlocked)
            {
                MessageBox.Show(EvroRix.Localization.Language.GetInterfaceString("DeviceBlocked"));
                return;
            }
            
            // Unlimited mode lets an inactive device through: IsActive false with IsUnlimitedMode
            // true continues; both false stops.
            if (!status.IsActive && !status.IsUnlimitedMode)
            {
                MessageBox.Show(EvroRix.Localization.Language.GetInterfaceString("DeviceNotActivated"));
                return;
            }

            //===================================
            //Registration
            //===================================
            if (canContactHost)
                RegistrationCheck(DeviceSerial);

            //===================================
            //Run Application
            //===================================
            try
            {
                // USB power tuning stays off while the main form runs, and the finally block turns
                // it back on even if Run throws.
                PowerConfig.DisableUsbPowerTune();
                Application.Run(new MainForm());
            }
            finally
            {
                PowerConfig.EnableUsbPowerTune();
            }

            // Reached only after a normal return from Run; an exception from Run leaves the
            // finally block and skips the save.
            Parameters.Save();

        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // MailBugReport swallows its own errors, so Exit is always reached.
            MailBugReport(e.Exception);
            Application.Exit();
        }

        /// <summary>
        /// Reads the process arguments and sets the startup flags from the switches it knows.
        /// </summary>
        private static void CheckCommandLine()
        {
            string[] args;

            args = Environment.GetCommandLineArgs();
            // Index 0 is the executable path, so the loop starts at 1. Unknown arguments are
            // ignored.
            for ( int i = 1; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "/ignore-update":
                        m_checkUpdates = false;
                        break;
                    case "/help":
                        StringBuilder sbHelp = new StringBuilder();
                        sbHelp.AppendLine("/dropdb\t\t\tDrop current database");
                        sbHelp.AppendLine("/ignore-update\t\tIgnore updates check");
                        MessageBox.Show(sbHelp.ToString());
                        // After showing help, startup is marked as not to continue.
                        m_continueStartup = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Sends a best-effort GET with user, machine, OS, runtime, application and database
        /// versions plus the registered email. Each value is URL-escaped, and any failure,
        /// including reading the database version, is swallowed.
        /// </summary>
        private static void MailStartupReport(string serial)
        {
            try
            {
                string userName = Environment.UserName;
                string machineName = Environment.MachineName;
                string osVersion = Environment.OSVersion.ToString();
                string netVersion = Environment.Version.ToString();
                string appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
                string dbVersion = Db.GetVersion().ToString(2);
                string email = String.Empty;
                User.Current.GetRegistryInfo(ref email);

                string request = String.Format("http://appserver.example/appentry/davo.aspx?action=submitstartup" +
                    "&product=davo&SN={0}&machineName={1}&userName={2}&osVersion={3}&netVersion={4}&appVersion={5}" +
                    "&dbVersion={6}&email={7}", Uri.EscapeDataString(serial), Uri.EscapeDataString(machineName), Uri.EscapeDataString(userName), Uri.EscapeDataString(osVersion),
                    Uri.EscapeDataString(netVersion), Uri.EscapeDataString(appVersion), Uri.EscapeDataString(dbVersion), Uri.EscapeDataString(email));
                // The response body is not needed; disposing the response releases the connection.
                using (WebRequest.Create(request).GetResponse()) { }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Downloads the version XML, compares its CURRENT-VERSION with the product version and, if
        /// it is newer and the user agrees, downloads and starts the installer. Every failure,
        /// whether network, XML or version parsing, is swallowed, so startup simply continues.
        /// </summary>
        private static void CheckUpdates(bool debugUpdate = false)
        {
            try
            {
                if (!m_checkUpdates)
                {
                    return;
                }
                Version currVersion = new System.Version(Application.ProductVersion);
                HttpWebRequest req;
                if (debugUpdate)
                {
                    // The millisecond suffix (0 to 999) makes the request address vary between
                    // calls. The debug flag selects version_dbg.xml instead of version.xml.
                    req = (HttpWebRequest)WebRequest.Create(String.Format("{0}/release/{1}/version_dbg.xml" + "?time=" + DateTime.Now.Millisecond, m_updateServer, m_productName));
                }
                else
                {
                    req = (HttpWebRequest)WebRequest.Create(String.Format("{0}/release/{1}/version.xml" + "?time=" + DateTime.Now.Millisecond, m_updateServer, m_productName));
                }
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                XmlDocument doc = new XmlDocument();
                doc.Load(response.GetResponseStream());
                Version v = new System.Version(doc.SelectSingleNode("//CURRENT-VERSION").InnerText);
                bool updateAvailable = false;
                // Version compares component by component, e.g. 2.10 is newer than 2.9.
                if (v > currVersion)
                {
                    updateAvailable = true; 
                }

                if (updateAvailable && MessageBox.Show(EvroRix.Localization.Language.GetInterfaceString("updateAvailable"), EvroRix.Localization.Language.GetInterfaceString("appCaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    m_continueStartup = false;

                    // Takes the root of the system drive (for example "C:\"), adds a fixed common
                    // folder and a random file name used as a fresh directory for the download.
                    string tempPath = Path.Combine(Path.Combine(Path.GetPathRoot(Environment.GetEnvironmentVariable("SystemRoot") + "\\system32\\"), "Cyvotro corporate\\Common\\"), Path.GetRandomFileName());
                    string setupPath = Path.Combine(tempPath, "update.exe");

                    if (!Directory.Exists(tempPath))
                        Directory.CreateDirectory(tempPath);
                    WebClient wc = new System.Net.WebClient();

                    // Only major and minor select the installer, e.g. version 2.4.1 downloads
                    // Update_2.4.exe.
                    wc.DownloadFile(string.Format("http://downloads.example/release/davo/Update_{0}.{1}.exe", v.Major, v.Minor), setupPath);

                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = setupPath;
                    Process.Start(psi);
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Splits a dotted version into integers, e.g. "1.10.3" gives [1, 10, 3]. A non-numeric or
        /// empty part, including an empty input, makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private static Int32[] ExtractVersionInfo(string vStr)
        {
            string[] vInfo = vStr.Split(new char[] { '.' });
            Int32[] iVInfo = new Int32[vInfo.Length];
            for (int i = 0; i < iVInfo.Length; i++)
            {
                iVInfo[i] = Convert.ToInt32(vInfo[i]);
            }
            return iVInfo;
        }
        
        /// <summary>
        /// Returns true when a stream to a fixed web address can be opened. Any exception, such as
        /// DNS, timeout or proxy, yields false.
        /// </summary>
        public static bool IsInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://www.google.com"))
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// If serial number of device is not registered discussin box opens and user must send serial number to register
        /// </summary>
        /// <param name="serialNumber">Serial number of the current device.</param>
        private static void RegistrationCheck(string serialNumber)
        {
            string email = string.Empty;
            // GetRegistryInfo returns whether the user is registered and fills email through ref;
            // the email is not used here.
            bool isRegistered = User.Current.GetRegistryInfo(ref email);
            if (isRegistered)
                return;
            new nordara.Mivolor.UserRegistryForm().ShowDialog();
            return;
        }

        /// <summary>
        /// Returns true when the admin row holds a non-empty password of the hex form, and
        /// otherwise when the first-launch dialog ends with OK.
        /// </summary>
        private static bool CheckAdminCredentials()
        {
            string adminPass = string.Empty;
            using (FbConnection connection = Db.UserDataConnection)
            {
                FbCommand cmd = connection.CreateCommand();
                // LOWER lets a hash stored in upper case still match the lowercase pattern below.
                // The id is passed as a parameter.
                cmd.CommandText = "SELECT LOWER(\"pass\") FROM \"User\" WHERE \"id\"=@id";
                cmd.Parameters.AddWithValue("@id", User.ADMINID);
                object scalarValue = cmd.ExecuteScalar();
                // ExecuteScalar gives null when no admin row exists, leaving adminPass empty and
                // forcing the dialog.
                if (scalarValue != null)
                {
                    adminPass = (string)scalarValue;
                }
            }
            // The pattern is not anchored, so IsMatch is true whenever the value contains at least
            // one character from 0-9 or a-f.
            Regex md5Mask = new Regex("[0-9a-f]+");
            if (!string.IsNullOrEmpty(adminPass) && md5Mask.IsMatch(adminPass))
            {
                return true;
            }
            
            FirstLaunchForm_v2 firstLaunchForm = new FirstLaunchForm_v2();
            if (firstLaunchForm.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            return false;
        }

        private static bool AuthenticateUser()
        {
            
            // User.Current is replaced only on OK, and the later steps in Main read it. Cancel
            // returns false and Main exits.
            nordara.Mivolor.LoginForm_v2 frmLogin = new nordara.Mivolor.LoginForm_v2();
            if (frmLogin.ShowDialog() == DialogResult.OK)
            {
                User.Current = new User(frmLogin.UserID, frmLogin.Login, frmLogin.IsActive);
                User.Current.IsMasterUser = frmLogin.IsMasterUser;
                return true;
            }
            else
            {
                return false;
            }
        }

        private static bool CheckLicence()
        {
            // Looks for lic.pid beside the executable, a different file from
            // CurrentLicencePidFile.
            return File.Exists(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "lic.pid"));
        }

        /// <summary>
        /// In normal mode, returns true at once when the marker file exists; otherwise it shows the
        /// licence and creates the marker on Yes. In view mode it always shows the licence and
        /// returns true whatever the answer.
        /// </summary>
        internal static bool ShowLicenceForm(bool viewMode = false)
        {
            string path = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string licPath = Path.Combine(path, CurrentLicencePidFile);

            if (!viewMode && File.Exists(licPath)) { return true; }

            string licencePath = Path.Combine(path, "Licence");
            // Picks the licence text by current language id, e.g. id "en" loads Licence\en.rtf
            // beside the executable.
            licencePath = Path.Combine(licencePath, string.Format("{0}.rtf", EvroRix.Localization.Language.CurrentLanguage.Id));
            if (!File.Exists(licencePath))
            {
                MessageBox.Show(EvroRix.Localization.Language.GetInterfaceString("FileNotFound"), EvroRix.Localization.Language.GetInterfaceString("LicenceCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A missing licence text for the current language stops startup.
                return false;
            }
            LicenceForm licenceForm = new LicenceForm();
            licenceForm.licenceText.LoadFile(licencePath);
            licenceForm.ViewMode = viewMode;
            DialogResult result = licenceForm.ShowDialog();
            if (viewMode)
                return true;
            if (result != DialogResult.Yes)
            {
                return false;
            }
            // The empty marker is written only after a Yes, so declining shows the licence again
            // next time.
            File.Create(licPath);
            return true;
        }
        
        private static void PlaceLicencePid()
        {
            // Creates an empty lic.pid beside the executable; closing the stream releases the file
            // handle.
            var stream = File.Create(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "lic.pid"));
            stream.Close();
        }

        /// <summary>
        /// Posts an error report: OS, database and application versions go Base64-encoded and then
        /// URL-escaped in the query, and the message and stack trace go in a form-encoded body. All
        /// failures are swallowed.
        /// </summary>
        private static void MailBugReport(Exception e)
        {
            try
            {
                string osVersion = Environment.OSVersion.ToString();
                string appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
                string dbVersion = Db.GetVersion().ToString(2);
                string request = String.Format("http://appserver.example/appentry/mivolor.aspx?action=bugreport&osVersion={0}&dbVersion={1}&appVersion={2}", Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(osVersion))), Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(dbVersion))), Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(appVersion))));
                // StackTrace is null for an exception that was never thrown, so an empty string is
                // sent instead.
                byte[] byteArray = Encoding.UTF8.GetBytes(string.Format("eMessage={0}&eStack={1}", Uri.EscapeDataString(e.Message), Uri.EscapeDataString(e.StackTrace ?? "")));
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(request);
                webRequest.Method = "POST";
                // ContentLength must match the body and be set before GetRequestStream is called.
                webRequest.ContentLength = byteArray.Length;
                webRequest.ContentType = "application/x-www-form-urlencoded";
                Stream dataStream = webRequest.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
                HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                // The response is read only to complete the request; its content is discarded.
                reader.ReadToEnd();
                reader.Close();
                stream.Close();
                response.Close();
            }
            catch
            {
            }
        }

        private static void UpdateDb(DbUpdate dbUpdate)
        {
            WorkForm frm = new WorkForm();
            frm.Text = EvroRix.Localization.Language.GetInterfaceString("DbUpdate_Caption");
            frm.DoWork += new System.ComponentModel.DoWorkEventHandler(frm_DoWork);
            // Run hands dbUpdate to frm_DoWork, which expects sender to be a BackgroundWorker and
            // e.Argument to be the DbUpdate.
            frm.Run(dbUpdate);
        }

        /// <summary>
        /// Runs the database update in five reported stages: download, back up, install, clean up,
        /// done. The app data and user data databases are handled independently.
        /// </summary>
        private static void frm_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker worker = (System.ComponentModel.BackgroundWorker)sender;
            DbUpdate dbUpd = (DbUpdate)e.Argument;
            // Availability is decided once here, and every later stage uses these two flags.
            bool appDataUpdateAvailable = dbUpd.GetUpdateAppDataVersion() > dbUpd.AppDataVersion;
            bool userDataUpdateAvailable = dbUpd.GetUpdateUserDataVersion() > dbUpd.UserDataVersion;
            // Cancellation is checked before each of the first three stages. A cancel skips the
            // remaining ones, but cleanup and the final report still run.
            if (!worker.CancellationPending)
            {
                worker.ReportProgress(1, EvroRix.Localization.Language.GetInterfaceString("DbUpdate_State_1"));
                if (appDataUpdateAvailable)
                    dbUpd.DownloadAppDataUpdate();
                if (userDataUpdateAvailable)
                    dbUpd.DownloadUserDataUpdate();
            }
            if (!worker.CancellationPending)
            {
                worker.ReportProgress(2, EvroRix.Localization.Language.GetInterfaceString("DbUpdate_State_2"));
                if (appDataUpdateAvailable)
                    dbUpd.BackupAppDataDatabase();
                if (userDataUpdateAvailable)
                    dbUpd.BackupUserDataDatabase();
            }
            if (!worker.CancellationPending)
            {
                worker.ReportProgress(3, EvroRix.Localization.Language.GetInterfaceString("DbUpdate_State_3"));
                if (appDataUpdateAvailable)
                {
                    // A failed app data install is rolled back from the backup and not rethrown,
                    // so the user data update still proceeds.
                    try { dbUpd.InstallAppDataUpdate(); }
                    catch { dbUpd.RestoreAppDataBackup(); }
                }
                if (userDataUpdateAvailable)
                {
                    try
                    {
                        dbUpd.InstallUserDataUpdate();
                        // RestoreUserData runs after the new user data database is installed. If
                        // either call throws, the user data backup is restored.
                        dbUpd.RestoreUserData();
                    }
                    catch (Exception)
                    {
                        dbUpd.RestoreUserDataBackup();
                    }
                }
            }

            // Runs whether or not cancellation was requested, deleting backups for each database
            // that had an update.
            worker.ReportProgress(4, EvroRix.Localization.Language.GetInterfaceString("DbUpdate_State_4"));
            if (appDataUpdateAvailable)
                dbUpd.DeleteAppDataBackup();
            if (userDataUpdateAvailable)
                dbUpd.DeleteUserDataBackup();
            worker.ReportProgress(5, EvroRix.Localization.Language.GetInterfaceString("DbUpdate_State_5"));
        }

        private static bool InitializeDevice()
        {
            // The list of accepted device names is set before the search runs.
            DeviceNameDefines.ValidDeviceNames = new string[] { 
                "Cyvotro_Lite_FREQ", 
                "Cyvotro_Lite-Medical", 
                "Cyvotro_SOLO_NLS", 
                "Cyvotro_SOLO_FREQ", 
                "Meditronic",
                "Cyvotro_Plazmotronic",
                "Cyvotro_Personal"
            };

            // No device found returns false, and Main shows the "device not found" message.
            List<DeviceDescription> searchList = new List<DeviceDescription>(DeviceSearcher.GetList());
            if (searchList == null || searchList.Count <= 0)
            {
                return false;
            }

            // A single device is opened without asking the user.
            if (searchList.Count == 1)
            {
                Device.SetInstance(searchList[0]);
                Device.Instance.Open();                
                DeviceSerial = Device.Instance.GetSerial();
                // Devices with a non-text interface get an AES key, the default salt and the
                // serial's ASCII bytes. This needs DeviceSerial, so it must follow GetSerial.
                if (Device.Instance.Description.Type != DeviceDescription.InterfaceType.Text)
                    Device.Instance.SetAesKey(iolib.Cryptography.CyvotroAes.GetAesKey(),
                        iolib.Cryptography.CyvotroAes.GetAesDefaultSalt(), 
                        Encoding.ASCII.GetBytes(DeviceSerial));
                return true;
            }
            else if (searchList.Count >= 1)
            {
                // With more than one device the user chooses. Cancelling or confirming with
                // nothing selected returns false.
                cyvotro.dcnls.DialogForm.SelectDeviceForm selectDevice = new cyvotro.dcnls.DialogForm.SelectDeviceForm(searchList);
                if (selectDevice.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                if (selectDevice.SelectedDevice == null)
                {
                    return false;
                }
                Device.SetInstance(selectDevice.SelectedDevice);
                Device.Instance.Open();
                
                DeviceSerial = Device.Instance.GetSerial();
                if (Device.Instance.Description.Type != DeviceDescription.InterfaceType.Text)
                    Device.Instance.SetAesKey(iolib.Cryptography.CyvotroAes.GetAesKey(), 
                        iolib.Cryptography.CyvotroAes.GetAesDefaultSalt(),
                        Encoding.ASCII.GetBytes(DeviceSerial));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the device serial as the encryption salt and merges the language projects, then
        /// tries the default language. If none loads, it asks the user for a language, downloads it
        /// and makes it the default. Any exception outside the inner try shows its message and
        /// returns false.
        /// </summary>
        private static bool InitializeLanguageAsync(string deviceSerial, bool useInternet)
        {
            try
            {
                LanguageEncrypt.EncryptionSalt = deviceSerial;
                Language.MergedProjects.Add(LanguageProject.Mivolor);
                Language.MergedProjects.Add(LanguageProject.Davo);
                try
                {
                    // Exceptions from loading the default language are treated like a missing
                    // language and fall through to the download path.
                    if (Language.LoadDefaultLanguage())
                        return true;
                }
                catch { }
                // Without internet use allowed, no language can be fetched, so startup stops.
                if (!Language.UseInternet)
                {
                    MessageBox.Show("Language needs to be downloaded. Check internet connection and try again");
                    return false;
                }
                var lang = Language.Ask();
                if (lang == null)
                {
                    MessageBox.Show("Language needs to be downloaded.");
                    return false;
                }
                Language.DownloadLanguage(lang.Id);
                // The result of making the downloaded language the default decides whether startup
                // continues.
                return Language.MakeDefaultLanguage(lang.Id);
            }
            catch (Exception e)
            {
                MessageBox.Show("Localization init fail. Inner message: " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Collects old shortcuts from the user and common desktops (whole tree) and from the
        /// product folder in the user and common Start menus, then replaces them. Missing folders
        /// count as empty lists.
        /// </summary>
        private static void UpdateShortcuts()
        {
            string cyvotroDirectory = "Programs\\Cyvotro corporate";
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var desktopPathCommon = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
            var startMenuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            var startMenuPathCommon = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
            string[] desktopFiles = new string[0];
            string[] startMenuFiles = new string[0];
            string[] desktopFilesCommon = new string[0];
            string[] startMenuFilesCommon = new string[0];
            if (Directory.Exists(desktopPath))
                desktopFiles = Directory.GetFiles(desktopPath, m_LinkSearchPattern, SearchOption.AllDirectories);
            if (Directory.Exists(desktopPathCommon))
                desktopFilesCommon = Directory.GetFiles(desktopPathCommon, m_LinkSearchPattern, SearchOption.AllDirectories);
            if (Directory.Exists(Path.Combine(startMenuPath, cyvotroDirectory)))
                startMenuFiles = Directory.GetFiles(Path.Combine(startMenuPath, cyvotroDirectory), m_LinkSearchPattern, SearchOption.AllDirectories);
            if (Directory.Exists(Path.Combine(startMenuPathCommon, cyvotroDirectory)))
                startMenuFilesCommon = Directory.GetFiles(Path.Combine(startMenuPathCommon, cyvotroDirectory), m_LinkSearchPattern, SearchOption.AllDirectories);

            // User locations come first and are not guarded. The common ones share one try, so a
            // denied common desktop also skips the common Start menu.
            ClearAndCreateShortcuts(desktopFiles);
            ClearAndCreateShortcuts(startMenuFiles);
            try
            {
                ClearAndCreateShortcuts(desktopFilesCommon);
                ClearAndCreateShortcuts(startMenuFilesCommon);
            }
            catch (UnauthorizedAccessException)
            {
                // the common folders are the administrator's
            }
        }

        /// <summary>
        /// Deletes every found shortcut except one named m_NewShortcutName, then creates that
        /// shortcut if it was not among them. An empty list does nothing, so a shortcut is created
        /// only where an old one existed.
        /// </summary>
        private static void ClearAndCreateShortcuts(string[] pathList)
        {
            if (pathList.Length == 0)
                return;

            bool newExist = false;
            foreach (var path in pathList)
            {
                var lnk = Path.GetFileName(path);
                if (m_NewShortcutName.ToLower() == lnk.ToLower())
                    newExist = true;
                else
                    File.Delete(path);
            }
            if (newExist)
                return;
            // The new shortcut goes in the folder of the first match, which may be a subfolder
            // because the search is recursive.
            var newPath = Path.Combine(Path.GetDirectoryName(pathList[0]), m_NewShortcutName);
            WshShell wsh = new WshShell();
            IWshShortcut shortcut = (IWshShortcut)wsh.CreateShortcut(newPath);
            // The shortcut points at the running assembly's location, so it targets whichever copy
            // of the program performed the update.
            shortcut.TargetPath = Assembly.GetExecutingAssembly().Location;
            shortcut.Save();
        }

        private static bool IsUpdateNeeded()
        {
            // Checks the folder holding the running assembly for the "davo" product.
            UpdateChecker updateChecker = new UpdateChecker(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "davo");
            return updateChecker.IsUpdateNeed();
        }

        private static void StartUpdater()
        {
            UpdateApp.CheckAndDownloadUpdater();
            // The updater is given the product name, the install folder and the executable path;
            // Main returns right after this call.
            UpdateApp.StartUpdater("davo", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Assembly.GetExecutingAssembly().Location);
        }
    }
}
