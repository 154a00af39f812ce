/*
 * Finds an older installation by checking two fixed Program Files locations on the system drive.
 * It stores the executable path it finds in the shared static OldVersionPath. It then removes that
 * installation, either by running its uninstaller and waiting for it or by deleting its folder.
 * IsOldVersionInstalled must run first and return true, because RunOldVersionUninstall reads
 * OldVersionPath and does nothing when that file is absent. GetMsSqlDbPath builds a database file
 * path under the system drive root.
 */
using System.Data.SqlClient;
using System.IO;
using System.Diagnostics;
using System;

namespace nordara
{
    /// <summary>
    /// Помощник обновления с версии MDB (1.0) на версию MS-SQL (2.0)
    /// </summary>
    static class MdbUpdateHelper
    {
        /// <summary>
        /// Путь к установке старой версии, если она установлена
        /// </summary>
        public static string OldVersionPath { get; set; }

        /// <summary>
        /// Проверка, установлена ли старая версия программы
        /// </summary>
        public static bool IsOldVersionInstalled()
        {
            // Takes the root of the system directory, so a system directory of C:\Windows\System32
            // gives C:\.
            string systemDrive = Path.GetPathRoot(Environment.SystemDirectory);
            string programFiles = Path.Combine(systemDrive, "Program Files");
            string programFilesX86 = Path.Combine(systemDrive, "Program Files (x86)");

            // The relative part uses forward slashes, which Path.Combine keeps as they are and
            // Windows file APIs accept.
            string programFilesOldVersionPath = Path.Combine(programFiles, @"Cyvotro corporate/Cyvotro-FREQ-Fenvorix/fenvorix.exe");
            string programFilesX86OldVersionPath = Path.Combine(programFilesX86, @"Cyvotro corporate/Cyvotro-FREQ-Fenvorix/fenvorix.exe");

            // The 64-bit Program Files folder is checked first, so if both copies exist, that path
            // wins.
            if (File.Exists(programFilesOldVersionPath))
            {
                OldVersionPath = programFilesOldVersionPath;
                return true;
            }
            else if (File.Exists(programFilesX86OldVersionPath))
            {
                OldVersionPath = programFilesX86OldVersionPath;
                return true;
            }
            else
            {
                // On false, OldVersionPath keeps whatever value it held before.
                return false;
            }
        }

        /// <summary>
        /// Запуск деинсталлятора старой версии программы
        /// </summary>
        public static void RunOldVersionUninstall()
        {
            // File.Exists returns false for null, so calling this before any successful detection
            // returns quietly.
            if (!File.Exists(OldVersionPath))
                return;

            string oldFolder = Path.GetDirectoryName(OldVersionPath);
            if (oldFolder == null)
                return;

            string uninstallExePath = Path.Combine(oldFolder, "Uninstall.exe");

            if (File.Exists(uninstallExePath))
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = uninstallExePath;
                // "/S" is passed as the only argument to the uninstaller.
                info.Arguments = "/S";
                info.WorkingDirectory = Path.GetDirectoryName(uninstallExePath);
                info.UseShellExecute = false;

                // Waiting for exit keeps the caller blocked until the uninstaller has finished.
                using (var proc = Process.Start(info))
                {
                    if (proc == null)
                        return;
                    proc.WaitForExit();
                }
            }
            else
            {
                // Without an uninstaller, the whole folder and everything in it are deleted
                // recursively, and any IO exception reaches the caller.
                Directory.Delete(oldFolder, true);
            }
        }

        /// <summary>
        /// Попытка удаления файла БД MS-SQL (нужно если переустанавливалась программа)
        /// </summary>
        public static void TryToRemoveMsSqlDb()
        {
        }


        static string GetMsSqlDbPath()
        {
            // The system drive root, the fixed relative folder and the file name are joined in
            // that order, for example C:\ followed by the folder and then the .mdf name.
            return Path.Combine(Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), @"Cyvotro corporate\Cyvotro-NLS-MIVOLOR\database"), "cyvotro_loc.mdf");
        }

    }
}
