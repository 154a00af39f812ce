/*
 * Manages the application's localized strings: it lists languages from a remote service, downloads
 * one language's data for every merged project into encrypted local files, and loads those files
 * into one in-memory table that the string getters and a WPF resource dictionary read. Downloading
 * goes from the service to one XML document per project, then through LanguageEncrypt to
 * WriteFile, which adds a 16-byte version header. Loading reverses this through ReadFile,
 * DecryptFileData, LoadFileData and MergeLanguageData. All state is static: LanguageData holds the
 * merged table, CurrentLanguage the loaded language, LanguageList a cached language list, and
 * MergedProjects the projects to fetch and merge, in order. A language must be loaded through
 * LoadDefaultLanguage or MakeDefaultLanguage before UpdateInterfaceDictionary or the Guid-keyed
 * getters are called.
 */
using language.LanguageService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Net;

namespace EvroRix.Localization
{
    public static class Language
    {
        /// <summary>
        /// Holds only interface strings. It is cleared and refilled on each
        /// UpdateInterfaceDictionary call, so any merged-dictionary reference to it picks up the
        /// new language.
        /// </summary>
        public static ResourceDictionary InterfaceDictionary
        {
            // Every read returns the same instance, and UpdateInterfaceDictionary relies on that
            // reference to find and remove it among the merged dictionaries.
            get { return (ResourceDictionary)(interfaceDictionary ?? (interfaceDictionary = new ResourceDictionary())); }
            private set { interfaceDictionary = value; }
        }
        // Typed as object so the class also loads where WPF is absent (Mono); created on first read.
        private static object interfaceDictionary;
        /// <summary>
        /// Found once, by source name, on the first UpdateInterfaceDictionary call that meets it,
        /// and kept for later calls. Its keys decide which interface entries are published.
        /// </summary>
        public static ResourceDictionary FallbackDictionary
        {
            get { return (ResourceDictionary)fallbackDictionary; }
            private set { fallbackDictionary = value; }
        }
        /// <summary>
        /// Null until a merged dictionary with the fallback source name is seen; once set, it is
        /// never replaced.
        /// </summary>
        private static object fallbackDictionary;

        /// <summary>
        /// Set only by SetCurrent, which runs after every project file of a language has loaded;
        /// null until then.
        /// </summary>
        public static language.LanguageService.Language CurrentLanguage { get; private set; } = null;
        /// <summary>
        /// Active languages cached by GetLanguageList after its first online fetch; null until
        /// then.
        /// </summary>
        private static language.LanguageService.Language[] LanguageList { get; set; } = null;

        /// <summary>Текущий список сопряжённых проектов</summary>
        public static IList<Guid> MergedProjects { get; private set; } = new List<Guid>();

        /// <summary>Данные текущего языка (группы проекта, записи проекта)</summary>
        private static Dictionary<Guid, Dictionary<string, ProjectItem>> LanguageData { get; set; } = null;


        /// <summary>Использовать интернет для работы с языками или работать в локальном режиме </summary>
        public static bool UseInternet
        {
            // Each read opens a request to the language server and closes it at once, and any
            // exception counts as offline. GetLanguageList, SetCurrent, Ask and
            // GetActiveLanguageVersion read it again on every call, so the answer can change
            // between calls.
            get
            {
                try
                {
                    using (var client = new System.Net.WebClient())
                    {
                        using (var stream = client.OpenRead(@"http://language-server.example/"))
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns only languages whose ActiveField is non-zero. When offline, it returns an empty
        /// array without caching it, so an offline call leaves nothing to pick from.
        /// </summary>
        public static language.LanguageService.Language[] GetLanguageList()
        {
            if (!UseInternet)
                return new language.LanguageService.Language[0];

            // Once filled, the list is never fetched again in this process, so later activation
            // changes on the server are not seen.
            if (LanguageList == null)
            {
                InfoServiceClient infoClient;
                // Mono's first config lookup of the contract may fail scanning WPF types; the retry finds it.
                try { infoClient = new InfoServiceClient(); }
                catch (System.Reflection.ReflectionTypeLoadException) { infoClient = new InfoServiceClient(); }
                language.LanguageService.Language[] rawLangList = infoClient.GetLanguageList();
                infoClient.Close();

                List<language.LanguageService.Language> langList = new List<language.LanguageService.Language>();

                foreach (var lang in rawLangList)
                {
                    if (lang.ActiveField == 0) continue;
                    langList.Add(lang);
                }

                LanguageList = langList.ToArray();
            }

            return LanguageList;
        }

        public static Version GetActiveLanguageVersion(Guid id)
        {
            // Stays 0.0 when offline or when the id is not among the active languages, so any
            // stored file passes the minimum-version check in LoadLanguageLocal.
            Version minVersion = new Version();

            if (UseInternet)
            {
                foreach (language.LanguageService.Language lang in GetLanguageList())
                {
                    if (lang.Id != id) continue;

                    // Version(string) leaves the parts that are not given at -1. For example,
                    // "1.2" gives 1.2 with Build and Revision -1, and the file header then reads
                    // back as 1.2.0.0. That compares greater than 1.2, so the file passes the
                    // check. A malformed value throws.
                    minVersion = new Version(lang.VersionField);
                    break;
                }
            }

            return minVersion;
        }

        private static void SetCurrent(Guid id)
        {
            // Offline there is no list to match against, so a new Language carrying only the id
            // and a fixed name becomes current.
            if (!UseInternet)
            {
                CurrentLanguage = new language.LanguageService.Language() { Id = id, Name = "Local language" };
                return;
            }

            // Online, an id that is missing from the active list leaves CurrentLanguage unchanged,
            // even though the caller has already replaced LanguageData.
            foreach (language.LanguageService.Language lang in GetLanguageList())
            {
                if (lang.Id != id) continue;

                CurrentLanguage = lang;
                break;
            }
        }

        public static language.LanguageService.Language Ask()
        {
            // Choosing needs the online list, so the dialog is refused offline with
            // InvalidOperationException.
            if (!UseInternet)
                throw new InvalidOperationException();

            var window = new LanguageChoiceWindow();

            // The saved selection is shown preselected; with no saved file, nothing is
            // preselected.
            window.PreselectLanguage(GetSelectedLanguage());

            // ShowDialog returns true only after the OK button sets DialogResult; Cancel or
            // closing the window gives null.
            if (window.ShowDialog() != true)
                return null;

            return window.SelectedLanguage;
        }

        public static void DownloadLanguage(Guid languageId)
        {
            // Filled on the worker thread and read in RunWorkerCompleted, which BackgroundWorker
            // raises only after DoWork has finished.
            Dictionary<Guid, ProjectData> langDataList = new Dictionary<Guid, ProjectData>();
            WaitWindow waitForm = new WaitWindow();

            using (BackgroundWorker loadWorker = new BackgroundWorker())
            {
                // Runs on a background thread and fetches this language's data for each project in
                // MergedProjects order. On any error, the client is aborted and the message shown;
                // projects fetched before the failure stay in langDataList and are still written
                // below.
                loadWorker.DoWork += (d, e) =>
                {
                    InfoServiceClient client = null;
                    try
                    {
                        client = new InfoServiceClient();
                        foreach (Guid projectId in MergedProjects)
                        {
                            // A Guid repeated in MergedProjects makes Add throw, which ends the
                            // fetch through the catch.
                            langDataList.Add(projectId, client.GetLanguage(projectId, languageId));
                        }
                        client.Close();
                    }
                    catch (Exception ex)
                    {
                        client?.Abort();
                        MessageBox.Show(ex.Message);
                    }
                };
                // Raised after DoWork ends, whether or not it failed, and writes one file per
                // fetched project.
                loadWorker.RunWorkerCompleted += (d, e) =>
                {
                    foreach (KeyValuePair<Guid, ProjectData> projectData in langDataList)
                    {
                        Guid projectId = projectData.Key;
                        ProjectData projectLangData = projectData.Value;

                        Dictionary<Guid, List<ProjectItem>> projectLangDic = new Dictionary<Guid, List<ProjectItem>>();

                        // Each directory in DirectoryList gets a bucket first, so an empty
                        // directory is still written. Every item must name a listed DirectoryId,
                        // or the indexer below throws KeyNotFoundException.
                        foreach (language.LanguageService.Directory directory in projectLangData.DirectoryList)
                        {
                            projectLangDic.Add(directory.Id, new List<ProjectItem>());
                        }
                        foreach (ProjectItem projItem in projectLangData.Data)
                        {
                            projectLangDic[projItem.DirectoryId].Add(projItem);
                        }

                        // Builds the LANGDATA, DIRECTORY and ITEM layout that LoadFileData parses:
                        // the key is escaped into an attribute, and the value and extended data
                        // sit in CDATA sections.
                        StringBuilder xmlBuilder = new StringBuilder();
                        xmlBuilder.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                        xmlBuilder.AppendLine(@"<LANGDATA>");
                        foreach (var directoryId in projectLangDic.Keys)
                        {
                            xmlBuilder.AppendLine(string.Format(@"<DIRECTORY id=""{0}"">", directoryId));

                            foreach (ProjectItem item in projectLangDic[directoryId])
                            {
                                xmlBuilder.AppendLine(string.Format(@"<ITEM id=""{0}"" key=""{1}"">", item.Id, System.Security.SecurityElement.Escape(item.Key)));
                                xmlBuilder.AppendLine(@"<VALUE><![CDATA[" + item.Value + "]]></VALUE>");
                                xmlBuilder.AppendLine(@"<EXTENDED><![CDATA[" + item.ExtendedData + "]]></EXTENDED>");
                                xmlBuilder.AppendLine(@"</ITEM>");
                            }

                            xmlBuilder.AppendLine(@"</DIRECTORY>");
                        }
                        xmlBuilder.AppendLine(@"</LANGDATA>");

                        // Encoding.UTF8.GetBytes emits no byte-order mark, so the bytes begin with
                        // the declaration that names utf-8.
                        byte[] xml = Encoding.UTF8.GetBytes(xmlBuilder.ToString());

                        // Version holds the active server version at download time; WriteFile
                        // queries it again for the header and does not read this field.
                        LanguageFileInfo fileInfo = new LanguageFileInfo()
                        {
                            Version = GetActiveLanguageVersion(languageId),
                            Data = xml
                        };

                        // WriteFile is given this same fileInfo after EncryptFileData, so whatever
                        // EncryptFileData leaves in Data is what gets stored.
                        LanguageEncrypt.EncryptFileData(fileInfo);

                        WriteFile(languageId, projectId, fileInfo);
                    }

                    // Closing the wait window lets the modal ShowDialog below return, which ends
                    // DownloadLanguage.
                    waitForm.ThreadSafeClose();
                };

                // DownloadLanguage only writes files; LanguageData and CurrentLanguage stay
                // unchanged until a later load.
                try
                {
                    // The worker starts before ShowDialog, which blocks this call in a nested
                    // message loop until RunWorkerCompleted closes the window.
                    loadWorker.RunWorkerAsync();
                    waitForm.ShowDialog();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        public static Guid GetSelectedLanguage()
        {
            string path = PathMapUtil.LocalizationSelectedLanguagePath();
            // With no saved selection, Guid.Empty is returned, and
            // LanguageChoiceWindow.PreselectLanguage skips that value.
            if (!File.Exists(path)) return Guid.Empty ;

            Guid languageId = Guid.Empty;
            using (FileStream readStream = new FileStream(path, FileMode.Open))
            {
                // The file holds the 16 bytes of Guid.ToByteArray as MakeDefaultLanguage wrote
                // them. A shorter file leaves the remaining bytes zero.
                byte[] idBytes = new byte[languageId.ToByteArray().Length];
                readStream.Read(idBytes, 0, idBytes.Length);

                languageId = new Guid(idBytes);
            }

            return languageId;
        }

        public static bool LoadDefaultLanguage()
        {
            Guid languageId = GetSelectedLanguage();

            // Loads from local files only. Online, each file must be at least the server's current
            // version; offline the minimum is 0.0, so any stored version is accepted.
            return LoadLanguageLocal(languageId, GetActiveLanguageVersion(languageId));
        }

        public static bool MakeDefaultLanguage(Guid languageId)
        {
            string selectedLangPath = PathMapUtil.LocalizationSelectedLanguagePath();

            string directory = Path.GetDirectoryName(selectedLangPath);
            if (!System.IO.Directory.Exists(directory)) System.IO.Directory.CreateDirectory(directory);

            // FileMode.Create truncates the previous selection, so the file holds exactly the 16
            // new bytes.
            using (FileStream writeStream = new FileStream(selectedLangPath, FileMode.Create))
            {
                var languageBytes = languageId.ToByteArray();
                writeStream.Write(languageBytes, 0, languageBytes.Length);
            }

            // The selection is saved before loading, so it stays saved even when the load returns
            // false because a file is missing, outdated or unreadable.
            return LoadDefaultLanguage();
        }

        /// <summary>Загружает язык из локальных файлов</summary>
        private static bool LoadLanguageLocal(Guid id, Version minVersion)
        {
            // Built in a local table and published only at the end, so a failure on any project
            // leaves the previous LanguageData and CurrentLanguage in place.
            var mergedData = new Dictionary<Guid, Dictionary<string, ProjectItem>>();

            // Projects merge in MergedProjects order, and a key present in two projects keeps the
            // later project's entry. For example, if project A maps interface key "Ok" to "OK" and
            // project B maps it to "Okay", the order A, B gives "Okay". With no merged projects,
            // an empty table is published and true is returned.
            foreach (Guid projectId in MergedProjects)
            {
                LanguageFileInfo fileData = ReadFile(id, projectId);

                // файл не найден
                if (fileData == null) return false;
                // версия файла меньше требуемой (файл устарел)
                if (fileData.Version < minVersion) return false;

                try
                {
                    // Decryption errors, malformed XML and a key repeated inside one file all
                    // surface as exceptions, which become false here.
                    LanguageEncrypt.DecryptFileData(fileData);

                    var langData = LoadFileData(fileData);

                    MergeLanguageData(mergedData, langData);
                }
                catch
                {
                    return false;
                }
            }

            // SetCurrent runs only after LanguageData has been replaced.
            LanguageData = mergedData;
            SetCurrent(id);

            return true;
        }

        /// <summary>Считывает данные языкового файла из локального хранилища</summary>
        private static LanguageFileInfo ReadFile(Guid languageId, Guid projectId)
        {
            var filePath = PathMapUtil.LanguagePath(projectId, languageId);
            var fileData = new LanguageFileInfo();

            // The header is four 32-bit integers (Major, Minor, Build, Revision) in BitConverter
            // byte order, which is the layout WriteFile produces.
            int versionSize = 16;
            if (!File.Exists(filePath)) return null;

            using (FileStream readStream = new FileStream(filePath, FileMode.Open))
            {
                using (BinaryReader reader = new BinaryReader(readStream))
                {
                    // считываем данные о версии
                    byte[] versionData = new byte[versionSize];
                    readStream.Read(versionData, 0, versionData.Length);
                    // An undefined (-1) Build or Revision, as an older WriteFile stored it, is read as 0.
                    fileData.Version = new Version(BitConverter.ToInt32(versionData, 0), BitConverter.ToInt32(versionData, 4), Math.Max(0, BitConverter.ToInt32(versionData, 8)), Math.Max(0, BitConverter.ToInt32(versionData, 12)));

                    // считываем данные языка
                    fileData.Data = new byte[readStream.Length - versionSize];
                    // The BinaryReader wraps the same stream, so it continues right after the
                    // header. The payload is still encrypted at this point; LoadLanguageLocal
                    // decrypts it.
                    reader.Read(fileData.Data, 0, fileData.Data.Length);
                }
            }

            return fileData;
        }

        private static void WriteFile(Guid languageId, Guid projectId, LanguageFileInfo fileData)
        {
            string directory = PathMapUtil.ProjectPath(projectId);
            if (!System.IO.Directory.Exists(directory)) System.IO.Directory.CreateDirectory(directory);

            var path = PathMapUtil.LanguagePath(projectId, languageId);

            // формируем заголовок для файла
            var headerSize = 16;
            // Queried again here, so the header holds the server's version at write time; offline,
            // that is 0.0.0.0.
            Version langVersion = GetActiveLanguageVersion(languageId);
            byte[] header = new byte[headerSize];
            // Written as uint and read back as int; an undefined (-1) Build or Revision is stored as 0.
            Array.Copy(BitConverter.GetBytes((uint)langVersion.Major), 0, header, 0, 4);
            Array.Copy(BitConverter.GetBytes((uint)langVersion.Minor), 0, header, 4, 4);
            Array.Copy(BitConverter.GetBytes((uint)Math.Max(0, langVersion.Build)), 0, header, 8, 4);
            Array.Copy(BitConverter.GetBytes((uint)Math.Max(0, langVersion.Revision)), 0, header, 12, 4);

            // FileMode.Create replaces any existing file for this project and language.
            using (FileStream writeStream = new FileStream(path, FileMode.Create))
            {
                writeStream.Write(header, 0, header.Length);
                writeStream.Write(fileData.Data, 0, fileData.Data.Length);
            }
        }


        public static Dictionary<Guid, Dictionary<string, ProjectItem>> LoadFileData(LanguageFileInfo fileData)
        {
            // загрузка «сырых» данных, прочитанных из файла
            var langData = new Dictionary<Guid, Dictionary<string, ProjectItem>>();
            // Parses the XML that DownloadLanguage builds, in two passes: first into one table per
            // directory id, then into a fixed set of buckets.
            var doc = new XmlDocument();

            using (var memStream = new MemoryStream(fileData.Data))
            {
                doc.Load(memStream);
            }

            // A DIRECTORY id seen twice shares one inner table. Items are matched with .//ITEM, so
            // ITEM elements nested anywhere below a directory are included.
            foreach (XmlNode directoryNode in doc.SelectNodes("//DIRECTORY"))
            {
                Guid directoryId = new Guid(directoryNode.Attributes["id"].Value);

                if (!langData.ContainsKey(directoryId))
                {
                    langData.Add(directoryId, new Dictionary<string, ProjectItem>());
                }

                foreach (XmlNode itemNode in directoryNode.SelectNodes(".//ITEM"))
                {
                    // выборка узлов с данными
                    XmlNode valueNode = itemNode.SelectSingleNode("VALUE");
                    XmlNode extendedNode = itemNode.SelectSingleNode("EXTENDED");

                    // извлечение данных
                    Guid id = new Guid(itemNode.Attributes["id"].Value);
                    string key = itemNode.Attributes["key"].Value;
                    string value = valueNode.InnerText;
                    string extended = extendedNode.InnerText;

                    // A key repeated within one directory makes Add throw ArgumentException.
                    langData[directoryId].Add(key, new ProjectItem()
                    {
                        Id = id,
                        DirectoryId = directoryId,
                        Key = key,
                        Value = value,
                        ExtendedData = extended
                    });
                }
            }

            // обработка сырых данных
            var resLangData = new Dictionary<Guid, Dictionary<string, ProjectItem>>();

            // The result always has these 14 buckets, even when the file lacks a directory, so
            // lookups find an empty bucket rather than a missing one.
            resLangData.Add(DirectoryIdInterface, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdComplaint, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdDiagnosis, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdOrganGroup, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdOrgan, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdProducer, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdProcess, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdResection, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdTextPoint, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdMeridian, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdMeridianPoint, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdFreqGroup, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdFreqList, new Dictionary<string, ProjectItem>());
            resLangData.Add(DirectoryIdFreqSubGroup, new Dictionary<string, ProjectItem>());

            // Each of the 13 named directories below is copied by item key into its own bucket and
            // then removed from the raw table.
            if (langData.ContainsKey(DirectoryIdInterface))
                foreach (ProjectItem interfaceItem in langData[DirectoryIdInterface].Values)
                    resLangData[DirectoryIdInterface].Add(interfaceItem.Key, interfaceItem);

            if (langData.ContainsKey(DirectoryIdComplaint))
                foreach (ProjectItem complaintItem in langData[DirectoryIdComplaint].Values)
                    resLangData[DirectoryIdComplaint].Add(complaintItem.Key, complaintItem);

            if (langData.ContainsKey(DirectoryIdDiagnosis))
                foreach (ProjectItem diagnosisItem in langData[DirectoryIdDiagnosis].Values)
                    resLangData[DirectoryIdDiagnosis].Add(diagnosisItem.Key, diagnosisItem);

            if (langData.ContainsKey(DirectoryIdOrganGroup))
                foreach (ProjectItem organGroupItem in langData[DirectoryIdOrganGroup].Values)
                    resLangData[DirectoryIdOrganGroup].Add(organGroupItem.Key, organGroupItem);

            if (langData.ContainsKey(DirectoryIdOrgan))
                foreach (ProjectItem organItem in langData[DirectoryIdOrgan].Values)
                    resLangData[DirectoryIdOrgan].Add(organItem.Key, organItem);

            if (langData.ContainsKey(DirectoryIdProducer))
                foreach (ProjectItem producerItem in langData[DirectoryIdProducer].Values)
                    resLangData[DirectoryIdProducer].Add(producerItem.Key, producerItem);

            if (langData.ContainsKey(DirectoryIdResection))
                foreach (ProjectItem resectionItem in langData[DirectoryIdResection].Values)
                    resLangData[DirectoryIdResection].Add(resectionItem.Key, resectionItem);

            if (langData.ContainsKey(DirectoryIdTextPoint))
                foreach(ProjectItem textPointItem in langData[DirectoryIdTextPoint].Values)
                    resLangData[DirectoryIdTextPoint].Add(textPointItem.Key, textPointItem);
            
            if (langData.ContainsKey(DirectoryIdMeridian))
                foreach (ProjectItem meridianTextItem in langData[DirectoryIdMeridian].Values)
                    resLangData[DirectoryIdMeridian].Add(meridianTextItem.Key, meridianTextItem);

            if (langData.ContainsKey(DirectoryIdMeridianPoint))
                foreach (ProjectItem meridianPointItem in langData[DirectoryIdMeridianPoint].Values)
                    resLangData[DirectoryIdMeridianPoint].Add(meridianPointItem.Key, meridianPointItem);

            if (langData.ContainsKey(DirectoryIdFreqGroup))
                foreach(ProjectItem freqGroupItem in langData[DirectoryIdFreqGroup].Values)
                    resLangData[DirectoryIdFreqGroup].Add(freqGroupItem.Key, freqGroupItem);

            if (langData.ContainsKey(DirectoryIdFreqList))
                foreach(ProjectItem freqListItem in langData[DirectoryIdFreqList].Values)
                    resLangData[DirectoryIdFreqList].Add(freqListItem.Key, freqListItem);

            if (langData.ContainsKey(DirectoryIdFreqSubGroup))
                foreach(ProjectItem freqSubGroupItem in langData[DirectoryIdFreqSubGroup].Values)
                    resLangData[DirectoryIdFreqSubGroup].Add(freqSubGroupItem.Key, freqSubGroupItem);

            langData.Remove(DirectoryIdInterface);
            langData.Remove(DirectoryIdComplaint);
            langData.Remove(DirectoryIdDiagnosis);
            langData.Remove(DirectoryIdOrganGroup);
            langData.Remove(DirectoryIdOrgan);
            langData.Remove(DirectoryIdProducer);
            langData.Remove(DirectoryIdResection);
            langData.Remove(DirectoryIdTextPoint);
            langData.Remove(DirectoryIdMeridian);
            langData.Remove(DirectoryIdMeridianPoint);
            langData.Remove(DirectoryIdFreqGroup);
            langData.Remove(DirectoryIdFreqList);
            langData.Remove(DirectoryIdFreqSubGroup);
            // Whatever directories remain, including unknown ids and the process directory itself,
            // are flattened into the process bucket that the medicine getters read. For example, a
            // file with an interface directory and one unlisted directory holding key "k1" puts k1
            // in the process bucket. The same key in two remaining directories throws on Add.
            foreach (Guid unknownDirectoryId in langData.Keys)
            {
                foreach (ProjectItem processItem in langData[unknownDirectoryId].Values) resLangData[DirectoryIdProcess].Add(processItem.Key, processItem);
            }

            return resLangData;
        }

        private static void MergeLanguageData(
            Dictionary<Guid, Dictionary<string, ProjectItem>> mergedData,
            Dictionary<Guid, Dictionary<string, ProjectItem>> langData)
        {
            // Adds the groups that mergedData lacks and overwrites items with the same key, so
            // langData wins every collision; mergedData is changed in place.
            foreach (var group in langData)
            {
                if (!mergedData.ContainsKey(group.Key)) mergedData.Add(group.Key, new Dictionary<string, ProjectItem>());

                foreach (var item in group.Value)
                {
                    if (!mergedData[group.Key].ContainsKey(item.Key)) mergedData[group.Key].Add(item.Key, item.Value);
                    else mergedData[group.Key][item.Key] = item.Value;
                }
            }
        }


        public static void UpdateInterfaceDictionary(ResourceDictionary appResources)
        {
            // The scan finds the fallback dictionary and removes the InterfaceDictionary added by
            // an earlier call, so re-adding it below does not leave two references.
            for(int i = 0; i < appResources.MergedDictionaries.Count; i ++)
            {
                ResourceDictionary dictionary = appResources.MergedDictionaries.ElementAt(i);
                // The match is case-insensitive on the source text. Once the fallback is found, it
                // is kept, and later calls skip this test.
                if (FallbackDictionary == null && dictionary.Source != null && dictionary.Source.OriginalString.ToLower().Contains("fallbacklocalization.xaml"))
                {
                    FallbackDictionary = dictionary;
                }
                else if (dictionary == InterfaceDictionary) appResources.MergedDictionaries.Remove(dictionary);
            }

            // Call only after a language has loaded, since LanguageData and its interface bucket
            // are read directly.
            InterfaceDictionary.Clear();
            var keys = LanguageData[DirectoryIdInterface];
            // With a fallback, the published keys are exactly the fallback's keys, and each takes
            // the language value where one exists. For example, fallback {Ok: OK, Exit: Exit} with
            // language {Ok: Okay, Help: Help} publishes {Ok: Okay, Exit: Exit}, and Help is left
            // out.
            if (FallbackDictionary != null)
            {
                foreach (var key in FallbackDictionary.Keys)
                {
                    if (!keys.ContainsKey((string)key)) InterfaceDictionary.Add(key, FallbackDictionary[key]);
                    else InterfaceDictionary.Add(key, keys[(string)key].Value);
                }
            }
            else
            {
                // Without a fallback, every interface entry of the language is published as its
                // Value.
                foreach (var entry in LanguageData[DirectoryIdInterface])
                {
                    InterfaceDictionary.Add(entry.Key, entry.Value.Value);
                }
            }

            // Added last, so in WPF resource lookup these entries take precedence over the same
            // keys in earlier merged dictionaries, including the fallback.
            appResources.MergedDictionaries.Add(InterfaceDictionary);
        }

        public static string GetInterfaceString(string key)
        {
            // Returns the key itself when no language is loaded or the key is missing, so the
            // caller still has text to show.
            if (LanguageData == null) return key;

            if (!LanguageData.ContainsKey(DirectoryIdInterface)) return key;
            if (!LanguageData[DirectoryIdInterface].ContainsKey(key)) return key;

            return LanguageData[DirectoryIdInterface][key].Value;
        }
        public static string GetInterfaceDescriptionString(string key)
        {
            // Falls back to the key in the same way, but returns the entry's ExtendedData.
            if (LanguageData == null) return key;

            if (!LanguageData.ContainsKey(DirectoryIdInterface)) return key;
            if (!LanguageData[DirectoryIdInterface].ContainsKey(key)) return key;

            return LanguageData[DirectoryIdInterface][key].ExtendedData;
        }
        public static string GetComplaintString(Guid key)
        {
            // The Guid-keyed getters look up the lowercase hyphenated form that Guid.ToString
            // gives, and a missing bucket or key yields an empty string. They read LanguageData
            // directly, so a language must be loaded first.
            if (!LanguageData.ContainsKey(DirectoryIdComplaint)) return string.Empty;
            if (!LanguageData[DirectoryIdComplaint].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdComplaint][key.ToString().ToLower()].Value;
        }
        public static string GetDiagnosisNameString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdDiagnosis)) return string.Empty;
            if (!LanguageData[DirectoryIdDiagnosis].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdDiagnosis][key.ToString().ToLower()].Value;
        }
        public static string GetDiagnosisDescriptionString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdDiagnosis)) return string.Empty;
            if (!LanguageData[DirectoryIdDiagnosis].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdDiagnosis][key.ToString().ToLower()].ExtendedData;
        }
        public static string GetOrganGroupNameString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdOrganGroup)) return string.Empty;
            if (!LanguageData[DirectoryIdOrganGroup].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdOrganGroup][key.ToString().ToLower()].Value;
        }
        public static string GetOrganGroupDescriptionString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdOrganGroup)) return string.Empty;
            if (!LanguageData[DirectoryIdOrganGroup].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdOrganGroup][key.ToString().ToLower()].ExtendedData;
        }
        public static string GetOrganNameString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdOrgan)) return string.Empty;
            if (!LanguageData[DirectoryIdOrgan].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdOrgan][key.ToString().ToLower()].Value;
        }
        public static string GetOrganDescriptionString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdOrgan)) return string.Empty;
            if (!LanguageData[DirectoryIdOrgan].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdOrgan][key.ToString().ToLower()].ExtendedData;
        }
        public static string GetProducerString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdProducer)) return string.Empty;
            // Tries the lowercase form, then the uppercase form, so producer entries stored in
            // either casing are found; mixed-case keys are not.
            if (LanguageData[DirectoryIdProducer].ContainsKey(key.ToString().ToLower())) return LanguageData[DirectoryIdProducer][key.ToString().ToLower()].Value;
            else if (LanguageData[DirectoryIdProducer].ContainsKey(key.ToString().ToUpper())) return LanguageData[DirectoryIdProducer][key.ToString().ToUpper()].Value;

            return string.Empty;
        }
        public static string GetMedicineNameString(Guid key)
        {
            // Reads the process bucket, which gathers every directory that LoadFileData does not
            // name.
            if (!LanguageData.ContainsKey(DirectoryIdProcess)) return string.Empty;
            if (!LanguageData[DirectoryIdProcess].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdProcess][key.ToString().ToLower()].Value;
        }
        public static string GetMedicineDescriptionString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdProcess)) return string.Empty;
            if (!LanguageData[DirectoryIdProcess].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdProcess][key.ToString().ToLower()].ExtendedData;
        }
        public static string GetResectionNameString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdResection)) return string.Empty;
            if (!LanguageData[DirectoryIdResection].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdResection][key.ToString().ToLower()].Value;
        }

        public static string GetTextPointTextString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdTextPoint)) return string.Empty;
            if (!LanguageData[DirectoryIdTextPoint].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdTextPoint][key.ToString().ToLower()].Value;
        }

        public static string GetMeridianString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdMeridian)) return string.Empty;
            if (!LanguageData[DirectoryIdMeridian].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdMeridian][key.ToString().ToLower()].Value;
        }

        public static string[] GetMeridianPointString(Guid key)
        {
            // Returns two elements, Value then ExtendedData; both are empty when the bucket or key
            // is missing.
            if (!LanguageData.ContainsKey(DirectoryIdMeridianPoint)) return new string[] { string.Empty, string.Empty };
            if (!LanguageData[DirectoryIdMeridianPoint].ContainsKey(key.ToString().ToLower())) return new string[] { string.Empty, string.Empty };

            return new string[]
            {
                LanguageData[DirectoryIdMeridianPoint][key.ToString().ToLower()].Value,
                LanguageData[DirectoryIdMeridianPoint][key.ToString().ToLower()].ExtendedData
            };
        }

        public static string GetFreqSubGroupString(Guid key)
        {
            if (!LanguageData.ContainsKey(DirectoryIdFreqSubGroup)) return string.Empty;
            if (!LanguageData[DirectoryIdFreqSubGroup].ContainsKey(key.ToString().ToLower())) return string.Empty;

            return LanguageData[DirectoryIdFreqSubGroup][key.ToString().ToLower()].Value;
        }

        /// <summary>
        /// These are the directory ids as they appear in the DIRECTORY id attribute. LoadFileData
        /// parses that attribute into a Guid, so letter case in the file does not matter.
        /// </summary>
        private static Guid DirectoryIdInterface = new Guid("0E38C6AC-808D-41C4-B921-DA22B822F950");
        private static Guid DirectoryIdComplaint = new Guid("B10C8FD1-C28C-40E4-B7E5-19D5CF1AE33A");
        private static Guid DirectoryIdDiagnosis = new Guid("E33C7926-29C7-4FC0-BA59-3D3D802A635C");
        private static Guid DirectoryIdOrganGroup = new Guid("79759E45-4C82-42AC-BE09-E6898903F553");
        private static Guid DirectoryIdOrgan = new Guid("B5EACD00-7916-4464-BECB-92C7AC31FE46");
        private static Guid DirectoryIdProducer = new Guid("CCD399E5-D13C-410F-8275-971CB68B593C");
        /// <summary>
        /// The process id is not among the copied or removed ids, so a directory with this id lands
        /// in the process bucket along with the unknown ones.
        /// </summary>
        private static Guid DirectoryIdProcess = Guid.Empty;

        private static Guid DirectoryIdResection = new Guid("AC5C7CC2-E9C0-414E-AE24-5496240C1222");
        private static Guid DirectoryIdTextPoint = new Guid("F53861F7-57A7-41DA-A552-6F9ECF221B96");
        private static Guid DirectoryIdMeridian = new Guid("BC0154EB-775A-41EE-B9FE-30A271F0C232");
        private static Guid DirectoryIdMeridianPoint = new Guid("6527564E-DCC6-40DB-82A6-D7EAB4E21C09");
        private static Guid DirectoryIdFreqGroup = new Guid("be7c20b3-aa90-4a57-967b-235d09c3e89d");
        private static Guid DirectoryIdFreqList = new Guid("401d5999-22f5-4103-82bc-9e3e7ab4a834");
        private static Guid DirectoryIdFreqSubGroup = new Guid("0844968b-2b79-40a9-b8bd-0e1a89b4c64f");
    }
}
