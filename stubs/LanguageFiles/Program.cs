// Stand-in for Language.Ask + Language.DownloadLanguage (001_EvroRix/src/EvroRix/Localization/Language.cs),
// which are WPF windows and cannot run on Mono. It writes the files DownloadLanguage would write for
// LanguageProject.Mivolor and LanguageProject.Davo: the same XML, encrypted by LanguageEncrypt with
// the device serial as salt, behind the same 16-byte version header, at the same paths. The data
// comes from the servers stand-in's language folder (what GetLanguage would answer), the header
// version from its language.txt (what GetActiveLanguageVersion would give online). Then it makes
// the language the default through Language.MakeDefaultLanguage, which also loads it back.
// Run it with the same MONO_IOMAP setting as the program (the path differs with it).
// Usage: mono LanguageFiles.exe <deviceSerial> [dataDir] [languageId]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvroRix.Localization;
using language.LanguageService;

namespace LanguageFiles
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: LanguageFiles.exe <deviceSerial> [dataDir] [languageId]");
                return 2;
            }
            string dataDir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            language.LanguageService.Language lang = Servers.LanguageData.ReadLanguages(dataDir)
                .First(l => args.Length > 2 ? l.Id == new Guid(args[2]) : l.ActiveField != 0);

            LanguageEncrypt.EncryptionSalt = args[0];
            foreach (Guid projectId in new[] { LanguageProject.Mivolor, LanguageProject.Davo })
            {
                Write(lang, projectId, Servers.LanguageData.ReadProject(dataDir, projectId, lang.Id));
                EvroRix.Localization.Language.MergedProjects.Add(projectId);
            }

            bool loaded = EvroRix.Localization.Language.MakeDefaultLanguage(lang.Id);
            Console.WriteLine($"{lang.Name} {lang.Id} {lang.VersionField} written to {PathMapUtil.LocalizationPath()}, default: {loaded}");
            // Exit at once: Mono 6.8 may abort while winding down the WCF client's thread-pool threads.
            Environment.Exit(loaded ? 0 : 1);
            return 0;
        }

        /// <summary>DownloadLanguage's RunWorkerCompleted and WriteFile for one project.</summary>
        private static void Write(language.LanguageService.Language lang, Guid projectId, ProjectData projectLangData)
        {
            var projectLangDic = projectLangData.DirectoryList.ToDictionary(d => d.Id, d => new List<ProjectItem>());
            foreach (ProjectItem projItem in projectLangData.Data) projectLangDic[projItem.DirectoryId].Add(projItem);

            StringBuilder xmlBuilder = new StringBuilder();
            xmlBuilder.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            xmlBuilder.AppendLine(@"<LANGDATA>");
            foreach (var key in projectLangDic.Keys)
            {
                xmlBuilder.AppendLine(string.Format(@"<DIRECTORY id=""{0}"">", key));
                foreach (ProjectItem value in projectLangDic[key])
                {
                    xmlBuilder.AppendLine(string.Format(@"<ITEM id=""{0}"" key=""{1}"">", value.Id, System.Security.SecurityElement.Escape(value.Key)));
                    xmlBuilder.AppendLine(@"<VALUE><![CDATA[" + value.Value + "]]></VALUE>");
                    xmlBuilder.AppendLine(@"<EXTENDED><![CDATA[" + value.ExtendedData + "]]></EXTENDED>");
                    xmlBuilder.AppendLine(@"</ITEM>");
                }
                xmlBuilder.AppendLine(@"</DIRECTORY>");
            }
            xmlBuilder.AppendLine(@"</LANGDATA>");

            Version langVersion = new Version(lang.VersionField);
            LanguageFileInfo fileInfo = new LanguageFileInfo { Version = langVersion, Data = Encoding.UTF8.GetBytes(xmlBuilder.ToString()) };
            LanguageEncrypt.EncryptFileData(fileInfo);

            System.IO.Directory.CreateDirectory(PathMapUtil.ProjectPath(projectId));
            byte[] header = new byte[16];
            Array.Copy(BitConverter.GetBytes((uint)langVersion.Major), 0, header, 0, 4);
            Array.Copy(BitConverter.GetBytes((uint)langVersion.Minor), 0, header, 4, 4);
            Array.Copy(BitConverter.GetBytes((uint)Math.Max(0, langVersion.Build)), 0, header, 8, 4);
            Array.Copy(BitConverter.GetBytes((uint)Math.Max(0, langVersion.Revision)), 0, header, 12, 4);
            using (FileStream writeStream = new FileStream(PathMapUtil.LanguagePath(projectId, lang.Id), FileMode.Create))
            {
                writeStream.Write(header, 0, header.Length);
                writeStream.Write(fileInfo.Data, 0, fileInfo.Data.Length);
            }
        }
    }
}
