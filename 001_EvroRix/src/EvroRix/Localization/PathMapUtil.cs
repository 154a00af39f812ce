/*
 * Builds every localization path under the user's roaming application data folder.
 * LocalizationPath is the shared base. The selected-language file sits directly in it, and each
 * project has its own subfolder named by its GUID, holding one .lng file per language GUID.
 */
using System;
using System.IO;

namespace EvroRix.Localization
{
    internal static class PathMapUtil
    {
        private static readonly string SelectedLanguageFileName;
        private static readonly string LocalizationRelativePath;

        /// <summary>
        /// Путь к корневу каталогу приложения (в которым будет каталога "Cyvotro Corporate")
        /// </summary>
        static string AppDataPathRoot { get; set; }

        /// <summary>
        /// Set once per process, so a change of the roaming folder afterwards is not picked up.
        /// </summary>
        static PathMapUtil()
        {
            SelectedLanguageFileName = "selected.lng";
            LocalizationRelativePath = @"Cyvotro corporate\Localization";
            AppDataPathRoot = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        public static string LocalizationPath()
        {
            return Path.Combine(AppDataPathRoot, LocalizationRelativePath);
        }

        public static string LocalizationSelectedLanguagePath()
        {
            return Path.Combine(LocalizationPath(), SelectedLanguageFileName);
        }

        public static string ProjectPath(Guid projectId)
        {
            // Gives the same path as combining LocalizationPath() with the GUID, which appears in
            // lowercase hyphenated form, such as ...\Localization\dff410ba-....
            return Path.Combine(AppDataPathRoot, LocalizationRelativePath, projectId.ToString());
        }

        public static string LanguagePath(Guid projectId, Guid languageId)
        {
            // Produces ProjectPath(projectId)\{languageId}.lng, using the same GUID text format as
            // the folder name.
            return Path.Combine(ProjectPath(projectId), $"{languageId}.lng");
        }
    }
}
