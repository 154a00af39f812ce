// Part of the stand-in for the language server (see Program.cs): reads its plain language data.
// data/lang/<languageId>/language.txt holds name=, active=, version= (four parts);
// data/lang/<languageId>/<projectId>.tsv holds one item a line:
// directoryId<TAB>itemId<TAB>key<TAB>value<TAB>extended, with \t, \n and \\ escaped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using language.LanguageService;

namespace Servers
{
    /// <summary>
    /// Parses the folder layout described above on every call. ReadLanguages turns each language
    /// folder that holds language.txt into a Language, and ReadProjectIds lists a language's .tsv
    /// files as project ids. ReadProject turns one file into items plus the distinct directories
    /// those items name, unescaping the key, value and extended fields.
    /// </summary>
    public static class LanguageData
    {
        public static Language[] ReadLanguages(string dataDir)
        {
            string langDir = Path.Combine(dataDir, "lang");
            if (!System.IO.Directory.Exists(langDir)) return new Language[0];
            var list = new List<Language>();
            foreach (string dir in System.IO.Directory.GetDirectories(langDir).OrderBy(d => d))
            {
                string infoPath = Path.Combine(dir, "language.txt");
                if (!File.Exists(infoPath)) continue;
                var info = File.ReadAllLines(infoPath).Where(l => l.Contains("="))
                    .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
                list.Add(new Language
                {
                    Id = new Guid(Path.GetFileName(dir)),
                    Name = info["name"],
                    ActiveField = byte.Parse(info["active"]),
                    VersionField = info["version"]
                });
            }
            return list.ToArray();
        }

        /// <summary>Items of one project in one language; null when the pair has no data file.</summary>
        public static ProjectData ReadProject(string dataDir, Guid projectId, Guid languageId)
        {
            string path = Path.Combine(dataDir, "lang", languageId.ToString(), projectId.ToString() + ".tsv");
            if (!File.Exists(path)) return null;

            var items = new List<ProjectItem>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Length == 0) continue;
                string[] f = line.Split('\t');
                items.Add(new ProjectItem
                {
                    DirectoryId = new Guid(f[0]),
                    Id = new Guid(f[1]),
                    Key = Unescape(f[2]),
                    Value = Unescape(f[3]),
                    ExtendedData = f.Length > 4 ? Unescape(f[4]) : string.Empty
                });
            }
            return new ProjectData
            {
                Data = items.ToArray(),
                DirectoryList = items.Select(i => i.DirectoryId).Distinct()
                    .Select(id => new language.LanguageService.Directory { Id = id, Name = id.ToString() }).ToArray()
            };
        }

        public static Guid[] ReadProjectIds(string dataDir, Guid languageId)
        {
            return System.IO.Directory.GetFiles(Path.Combine(dataDir, "lang", languageId.ToString()), "*.tsv")
                .Select(f => new Guid(Path.GetFileNameWithoutExtension(f))).ToArray();
        }

        private static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
            }
            return sb.ToString();
        }
    }
}
