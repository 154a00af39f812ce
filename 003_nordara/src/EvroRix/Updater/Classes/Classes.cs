/*
 * Keeps an installed project in step with a remote copy, file by file. UpdateChecker hashes every
 * file under a local folder into an UpdateHashTable keyed by lower-cased relative path, fetches
 * the remote map through UpdateServiceClient, and GetDiff keeps the remote entries that are
 * missing locally or whose SHA-1 differs. UpdateDownloader then fetches each entry's zip into a
 * per-project folder under application data and checks the zip's hash. UpdateInstaller unpacks
 * each zip into the install folder, checks the unpacked file's hash and restores a backup on
 * failure. On the publishing side, MakeCompressedDirectory zips each listed file and MakeMapFile
 * writes the semicolon-separated map that TableFromStream reads back.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System.Text;
using System.Net;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;

namespace EvroRix.Updater.Classes
{
    /// <summary>
    /// Orders byte sequences lexicographically: the first differing byte decides, and if one is a
    /// prefix of the other the shorter sorts first, so 0 means equal length and equal content.
    /// Example: {1,2} against {1,2,0} matches over the two shared bytes, then the length comparison
    /// of 2 with 3 gives a negative result.
    /// </summary>
    public class ByteArrayComparer: IComparer<IEnumerable<byte>>
    {
        public int Compare(IEnumerable<byte> x, IEnumerable<byte> y)
        {
            int result;

            for (int i = 0; i < Math.Min(x.Count(), y.Count()); i++) {
                result = x.ElementAt(i).CompareTo(y.ElementAt(i));
                if (result != 0)
                    return result;
            }

            return x.Count().CompareTo(y.Count());
        }
    }

    /// <summary>
    /// Set to (i + 1.0) / count after each finished item, so the values run from 1/count up to
    /// exactly 1.0.
    /// </summary>
    public class DoubleProgressEventArgs: EventArgs
    {
        public double Progress { get; set; }
    }

    /// <summary>
    /// All three overloads share one SHA-1 instance, and each returns the 20-byte digest.
    /// </summary>
    public static class HashHelper
    {
        private static System.Security.Cryptography.SHA1 HashEncoder { get; set; } = System.Security.Cryptography.SHA1.Create();

        /// <summary>
        /// Copies the sequence into an array before hashing.
        /// </summary>
        public static IEnumerable<byte> ComputeHash(IEnumerable<byte> buffer) => HashEncoder.ComputeHash(buffer.ToArray());

        public static IEnumerable<byte> ComputeHash(Stream stream) => HashEncoder.ComputeHash(stream);

        /// <summary>
        /// Opens the file read-only and disposes the stream as soon as the digest is computed, so
        /// the file is not held open afterwards.
        /// </summary>
        public static IEnumerable<byte> ComputeHash(string path)
        {
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                return ComputeHash(fileStream);
            }
        }
    }

    /// <summary>
    /// A flat hash map whose keys are full file paths, lower-cased, and whose values are raw SHA-1
    /// digests. It serialises to one line per entry in the form hex-hash;path.
    /// </summary>
    public class HashTable
    {
        public Dictionary<string, byte[]> Items { get; set; } = new Dictionary<string, byte[]>();

        private static System.Security.Cryptography.SHA1 HashEncoder { get; set; } = System.Security.Cryptography.SHA1.Create();

        /// <summary>
        /// Returns null when the folder does not exist. Subfolders are walked before the folder's
        /// own files. Because keys are lower-cased full paths, two paths differing only in case
        /// give the same key, and Add throws on the second.
        /// </summary>
        public static HashTable TableFromDirectory(string path)
        {
            if (!Directory.Exists(path))
                return null;

            HashTable table = new HashTable();

            IEnumerable<string> directories = Directory.EnumerateDirectories(path);
            IEnumerable<string> files = Directory.EnumerateFiles(path);

            foreach (string directory in directories) {
                foreach (KeyValuePair<string, byte[]> item in TableFromDirectory(directory).Items) {
                    table.Items.Add(item.Key, item.Value);
                }
            }

            foreach (var file in files) {
                using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read)) {
                    table.Items.Add(file.ToLower(), HashEncoder.ComputeHash(fileStream));
                }
            }

            return table;
        }

        public static HashTable TableFromStream(Stream stream)
        {
            HashTable table = new HashTable();

            // Disposing the reader also closes the caller's stream.
            using (TextReader textReader = new StreamReader(stream)) {
                string line;
                // Reading stops at end of stream or at the first empty line, so a blank line ends
                // the table early.
                while (!string.IsNullOrEmpty(line = textReader.ReadLine())) {
                    // values[0] is the hex digest and values[1] is the path key.
                    string[] values = line.Split(new char[] { ';' });
                    table.Items.Add(values[1].ToLower(), StringToByteArray(values[0]));
                }
            }

            return table;
        }

        public Stream ToStream()
        {
            MemoryStream ms = new MemoryStream();

            // leaveOpen is true so the MemoryStream outlives the writer. Disposing the writer
            // flushes it, and UTF-8 without a byte-order mark keeps the first line free of a BOM
            // prefix.
            using (TextWriter textWriter = new StreamWriter(ms, new UTF8Encoding(false), 1024, true)) {
                foreach (KeyValuePair<string, byte[]> item in Items) {
                    textWriter.WriteLine(ByteArrayToString(item.Value) + ";" + item.Key);
                }
            }

            // Rewinds so the caller reads from the first line.
            ms.Seek(0, SeekOrigin.Begin);

            return ms;
        }

        /// <summary>
        /// Writes two lower-case hex digits per byte; for example, {0x0A, 0xFF} becomes "0aff".
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Reads two characters at a time, so "0aff" gives {0x0A, 0xFF}. An odd length makes the
        /// last Substring call throw.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            int length = hex.Length;

            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2) {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }
    }

    /// <summary>
    /// The same hex conversions as HashTable's private pair, made public for UpdateHashTable's map
    /// format.
    /// </summary>
    public class HexHelper
    {
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        public static byte[] StringToByteArray(string hex)
        {
            int length = hex.Length;

            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2) {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }
    }

    public static class UpdateApp
    {
        /// <summary>
        /// Reports whether the update server answers by opening a read stream and closing it at
        /// once. Any exception, whatever its cause, gives false, and each read makes a fresh
        /// network request.
        /// </summary>
        public static bool UseInternet
        {
            get
            {
                try {
                    using (WebClient webClient = new WebClient()) {
                        using (webClient.OpenRead("http://update.example/")) {
                            return true;
                        }
                    }
                } catch {
                    return false;
                }
            }
        }

        /// <summary>
        /// A fixed subfolder of the roaming application-data folder; UpdateDownloader puts its
        /// per-project download folders in the same subfolder.
        /// </summary>
        public static string UpdaterPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Cyvotro corporate\\Updater", "Updater.exe");

        /// <summary>
        /// Always replaces the updater: an existing copy is deleted, the folder is created if
        /// needed, and a fresh copy is downloaded.
        /// </summary>
        public static void CheckAndDownloadUpdater()
        {
            if (File.Exists(UpdaterPath)) {
                File.Delete(UpdaterPath);
            }

            if (!Directory.Exists(Path.GetDirectoryName(UpdaterPath))) {
                Directory.CreateDirectory(Path.GetDirectoryName(UpdaterPath));
            }

            DownloadUpdater();
        }

        public static void StartUpdater(string project, string updatePath, string startupPath)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = true;
            startInfo.FileName = UpdaterPath;
            // Each argument is wrapped in double quotes so that paths containing spaces stay
            // single arguments.
            startInfo.Arguments = $"\"{project}\" \"{updatePath}\" \"{startupPath}\"";
            // With UseShellExecute set, the runas verb asks Windows to start the process elevated.
            startInfo.Verb = "runas";
            Process.Start(startInfo);
        }

        public static void StartApp(string path)
        {
            // Shell execution lets path be a program or a document opened by its associated
            // handler.
            Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = path });
        }

        private static void DownloadUpdater()
        {
            using (WebClient webClient = new WebClient()) {
                webClient.DownloadFile("http://update.example/data/Updater.exe", UpdaterPath);
            }
        }
    }

    /// <summary>
    /// The client, the remote hash, the remote map and the local table are each built on first
    /// access and then cached for the object's lifetime. A checker therefore reflects the state at
    /// its first query, and a fresh instance is needed to check again.
    /// </summary>
    public class UpdateChecker
    {
        private UpdateServiceClient UpdateClientInternal;
        private IEnumerable<byte> WebHashInternal;
        private UpdateHashTable WebTableInternal;
        private UpdateHashTable LocalTableInternal;

        public string Project { get; private set; }

        public string Path { get; private set; }

        public UpdateServiceClient UpdateClient
        {
            get {
                if (UpdateClientInternal == null) {
                    // Every size limit is raised to 10485760 bytes (10 × 1024 × 1024), so a large
                    // map fits in one message.
                    BasicHttpBinding binding = new BasicHttpBinding();
                    binding.MaxBufferPoolSize = 10485760;
                    binding.MaxBufferSize = 10485760;
                    binding.MaxReceivedMessageSize = 10485760;
                    binding.ReaderQuotas.MaxStringContentLength = 10485760;
                    EndpointAddress endpoint = new EndpointAddress("http://update.example/UpdateService.svc");
                    UpdateClientInternal = new UpdateServiceClient(binding, endpoint);
                }

                return UpdateClientInternal;
            }
        }

        public IEnumerable<byte> WebHash
        {
            get {
                if (WebHashInternal == null) {
                    WebHashInternal = UpdateClient.GetUpdateHash(Project);
                }

                return WebHashInternal;
            }
        }

        public UpdateHashTable WebTable
        {
            get {
                if (WebTableInternal == null) {
                    // The map arrives as a string and is re-encoded as UTF-8, so TableFromStream
                    // parses it the same way as a map file.
                    string data = UpdateClient.GetUpdateMap(Project);
                    using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(data))) {
                        WebTableInternal = UpdateHashTable.TableFromStream(ms);
                    }
                }

                return WebTableInternal;
            }
        }

        /// <summary>
        /// Keys are paths relative to Path, lower-cased, which is the same key form the remote map
        /// uses.
        /// </summary>
        public UpdateHashTable LocalTable
        {
            get {
                if (LocalTableInternal == null) {
                    LocalTableInternal = UpdateHashTable.TableFromDirectory(Path);
                }

                return LocalTableInternal;
            }
        }

        public UpdateChecker(string path, string project)
        {
            Path = path;
            Project = project;
        }

        /// <summary>
        /// True when at least one remote file is new or changed. Each call rebuilds the diff but
        /// reuses the cached tables.
        /// </summary>
        public bool IsUpdateNeed()
        {
            return GetDiff().Items.Values.Count > 0;
        }

        /// <summary>
        /// Walks only the remote entries, so a file that exists locally but not remotely is never
        /// reported. Example: remote {a, b} against local {b with the same hash, c} gives {a}; if
        /// b's hash differs, the result is {a, b}.
        /// </summary>
        public UpdateHashTable GetDiff()
        {
            ByteArrayComparer comparer = new ByteArrayComparer();

            UpdateHashTable table = new UpdateHashTable();

            foreach (KeyValuePair<string, UpdateHashTable.HashItem> item in WebTable.Items) {
                if (!LocalTable.Items.ContainsKey(item.Key)) {
                    table.Items.Add(item.Key, item.Value);
                    continue;
                }

                // Only OriginalHash is compared, because local entries carry no compressed data.
                byte[] localHash = LocalTable.Items[item.Key].OriginalHash;
                byte[] webHash = item.Value.OriginalHash;

                if (comparer.Compare(localHash, webHash) != 0) {
                    table.Items.Add(item.Key, item.Value);
                }
            }

            return table;
        }
    }

    public class UpdateDownloader
    {
        public string Project { get; private set; }

        /// <summary>
        /// A per-project folder beside the updater executable under application data.
        /// </summary>
        public string DownloadPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Cyvotro corporate\\Updater", Project);

        public event DoubleProgressChangedEventHandler ProgressChanged;

        public UpdateDownloader(string project)
        {
            Project = project;
        }

        /// <summary>
        /// Empties and recreates DownloadPath first, so files from an earlier run never mix with
        /// this diff.
        /// </summary>
        public void DownloadDiff(UpdateHashTable diffTable)
        {
            ByteArrayComparer comparer = new ByteArrayComparer();

            string uri = "http://update.example/data/" + Project + "/update/";

            if (Directory.Exists(DownloadPath)) {
                Directory.Delete(DownloadPath, true);
            }

            Directory.CreateDirectory(DownloadPath);

            using (WebClient webClient = new WebClient()) {
                for (int i = 0; i < diffTable.Items.Keys.Count; i++) {
                    string key = diffTable.Items.Keys.ElementAt(i);
                    UpdateHashTable.HashItem item = diffTable.Items[key];
                    // The URL prefix ends in '/', so Combine appends the random zip name directly.
                    // The file is saved under its bare name in DownloadPath, which is where
                    // UpdateInstaller looks for it.
                    string fileUrl = Path.Combine(uri, item.CompressedFileName);
                    string fileDownloadPath = Path.Combine(DownloadPath, Path.GetFileName(item.CompressedFileName));
                    webClient.DownloadFile(fileUrl, fileDownloadPath);
                    // The zip is checked against CompressedHash before progress advances. On a
                    // mismatch the exception ends the loop, and the earlier downloads stay on
                    // disk.
                    IEnumerable<byte> hash = HashHelper.ComputeHash(fileDownloadPath);
                    if (comparer.Compare(item.CompressedHash, hash) != 0)
                        throw new InvalidOperationException("Download checksum failed");
                    ProgressChanged?.Invoke(this, new DoubleProgressEventArgs() { Progress = (i + 1.0) / diffTable.Items.Keys.Count });
                }
            }
        }
    }

    public class UpdateHashTable
    {
        public Dictionary<string, HashItem> Items { get; set; } = new Dictionary<string, HashItem>();

        /// <summary>
        /// rootPath carries the relative folder prefix down the recursion. Example: for path
        /// C:\app, the subfolder call gets rootPath "bin", and its file C:\app\bin\x.dll yields
        /// localFilePath "x.dll" and the key "bin\x.dll". A folder's own files are added before its
        /// subfolders.
        /// </summary>
        public static UpdateHashTable TableFromDirectory(string path, string rootPath = "")
        {
            if (!Directory.Exists(path))
                return null;

            UpdateHashTable table = new UpdateHashTable();

            var directories = Directory.EnumerateDirectories(path);
            var files = Directory.EnumerateFiles(path);

            foreach (var file in files) {
                HashItem item = new HashItem();

                string localFilePath = file.Substring(path.Length);
                // Strips the separator left over when path has no trailing backslash.
                if (localFilePath.StartsWith("\\")) {
                    localFilePath = localFilePath.Substring(1);
                }

                // Here OriginalPath keeps the absolute source path, which MakeCompressedDirectory
                // reads when it zips the file.
                item.OriginalPath = file;
                item.OriginalFileName = System.IO.Path.GetFileName(file);
                item.OriginalHash = HashHelper.ComputeHash(file).ToArray();
                table.Items.Add(System.IO.Path.Combine(rootPath, localFilePath).ToLower(), item);
            }

            foreach (var directory in directories) {
                foreach (KeyValuePair<string, HashItem> item in TableFromDirectory(directory, Path.Combine(rootPath, System.IO.Path.GetFileName(directory))).Items) {
                    table.Items.Add(item.Key, item.Value);
                }
            }

            return table;
        }

        public static UpdateHashTable TableFromMapFile(string path)
        {
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                return TableFromStream(fileStream);
            }
        }

        /// <summary>
        /// Each line holds five ';'-separated fields: original hash in hex, compressed hash in hex,
        /// zip name, original file name, and relative key. OriginalPath takes the key text as
        /// written, and the installer builds the target folder from it. Reading stops at the first
        /// empty line.
        /// </summary>
        public static UpdateHashTable TableFromStream(Stream stream)
        {
            UpdateHashTable table = new UpdateHashTable();

            using (TextReader reader = new StreamReader(stream)) {
                while (true) {
                    string line = reader.ReadLine();

                    if (string.IsNullOrEmpty(line))
                        break;

                    string[] values = line.Split(new char[] { ';' });

                    table.Items.Add(values[4].ToLower(), new HashItem() {
                        OriginalHash = HexHelper.StringToByteArray(values[0]),
                        CompressedHash = HexHelper.StringToByteArray(values[1]),
                        CompressedFileName = values[2],
                        OriginalFileName = values[3],
                        OriginalPath = values[4]
                    });
                }
            }

            return table;
        }

        /// <summary>
        /// Must run before MakeMapFile, because it assigns each item the random zip name and the
        /// zip hash that the map records. The update subfolder is wiped first, so no zips from an
        /// earlier build remain.
        /// </summary>
        public void MakeCompressedDirectory(string path)
        {
            string updatePath = System.IO.Path.Combine(path, "update");

            if (Directory.Exists(updatePath)) {
                Directory.Delete(updatePath, true);
            }

            Directory.CreateDirectory(updatePath);

            foreach (KeyValuePair<string, HashItem> item in Items) {
                item.Value.CompressedFileName = System.IO.Path.GetRandomFileName();
                string fileName = System.IO.Path.Combine(updatePath, item.Value.CompressedFileName);

                // Each zip holds a single entry named OriginalFileName at the archive root, which
                // the installer extracts straight into the target folder.
                using (ZipArchive zip = ZipFile.Open(fileName, ZipArchiveMode.Create)) {
                    zip.CreateEntryFromFile(item.Value.OriginalPath, item.Value.OriginalFileName, CompressionLevel.Optimal);
                }

                item.Value.CompressedHash = HashHelper.ComputeHash(fileName).ToArray();
            }
        }

        /// <summary>
        /// Writes one line per item in the format TableFromStream reads, with the key last.
        /// </summary>
        public void MakeMapFile(string path)
        {
            if (System.IO.File.Exists(path)) {
                System.IO.File.Delete(path);
            }

            using (var file = System.IO.File.Create(path)) {
                using (TextWriter textWriter = new StreamWriter(file)) {
                    foreach (KeyValuePair<string, HashItem> item in Items) {
                        textWriter.WriteLine(
                            HexHelper.ByteArrayToString(item.Value.OriginalHash) + ";" +
                            HexHelper.ByteArrayToString(item.Value.CompressedHash) + ";" +
                            item.Value.CompressedFileName + ";" +
                            item.Value.OriginalFileName + ";" +
                            item.Key);
                    }
                }
            }
        }

        /// <summary>
        /// OriginalPath is absolute when the item is built from a directory and relative when it is
        /// read from a map.
        /// </summary>
        public class HashItem
        {
            public string OriginalPath { get; set; }
            public string OriginalFileName { get; set; }
            public string CompressedFileName { get; set; }
            public byte[] OriginalHash { get; set; }
            public byte[] CompressedHash { get; set; }
        }
    }

    public class UpdateInstaller
    {
        public string DownloadPath { get; private set; }

        public string InstallPath { get; private set; }

        public event DoubleProgressChangedEventHandler ProgressChanged;

        public UpdateInstaller(string downloadPath, string installPath)
        {
            DownloadPath = downloadPath;
            InstallPath = installPath;
        }

        /// <summary>
        /// For each item: move any existing file aside as name.backup, extract the zip, verify the
        /// result against OriginalHash, and delete the backup only after success. Items finished
        /// before a failure stay installed.
        /// </summary>
        public void InstallDiff(UpdateHashTable diffTable)
        {
            ByteArrayComparer comparer = new ByteArrayComparer();

            for (int i = 0; i < diffTable.Items.Keys.Count; i++) {
                string key = diffTable.Items.Keys.ElementAt(i);
                UpdateHashTable.HashItem item = diffTable.Items[key];

                string zipFilePath = Path.Combine(DownloadPath, item.CompressedFileName);
                // OriginalPath is the map's relative key, so its folder part is joined under
                // InstallPath; bin\x.dll with InstallPath C:\app unpacks into C:\app\bin.
                string unpackPath = Path.Combine(InstallPath, Path.GetDirectoryName(item.OriginalPath));
                string unpackFilePath = Path.Combine(unpackPath, item.OriginalFileName);
                string backupPath = Path.Combine(unpackPath, item.OriginalFileName + ".backup");
                // Resolves the target and requires it to begin with InstallPath plus one
                // separator, so a key with .. segments that resolves outside the install folder
                // throws before any file is touched. TrimEnd makes this work whether or not
                // InstallPath ends in a separator.
                if (!Path.GetFullPath(unpackFilePath).StartsWith(Path.GetFullPath(InstallPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                    throw new InvalidOperationException("Install path outside " + InstallPath);

                // A backup left by an interrupted run is removed, because File.Move throws when
                // its destination already exists.
                if (File.Exists(backupPath)) {
                    File.Delete(backupPath);
                }

                if (File.Exists(unpackFilePath)) {
                    File.Move(unpackFilePath, backupPath);
                }

                try {
                    // ExtractToDirectory creates the folder if needed but throws if the file
                    // already exists, which is why the current file was moved aside first.
                    ZipFile.ExtractToDirectory(zipFilePath, unpackPath);

                    IEnumerable<byte> hash = HashHelper.ComputeHash(unpackFilePath);
                    if (comparer.Compare(hash, item.OriginalHash) != 0)
                        throw new InvalidOperationException("Install checksum failed");
                } catch {
                    // the broken file goes, the original comes back
                    if (File.Exists(unpackFilePath))
                        File.Delete(unpackFilePath);
                    if (File.Exists(backupPath))
                        File.Move(backupPath, unpackFilePath);
                    // Rethrows after the restore, so the caller sees the original failure and the
                    // loop stops.
                    throw;
                }

                if (File.Exists(backupPath)) {
                    File.Delete(backupPath);
                }

                ProgressChanged?.Invoke(this, new DoubleProgressEventArgs() { Progress = (i + 1.0) / diffTable.Items.Keys.Count });
            }
        }
    }

    /// <summary>
    /// The signature shared by both ProgressChanged events.
    /// </summary>
    public delegate void DoubleProgressChangedEventHandler(object sender, DoubleProgressEventArgs e);
}
