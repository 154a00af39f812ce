/*
 * Exercises language loading on disk from end to end. The helpers write encrypted XML language
 * files for two merged projects under one language id, then the tests select that language, load
 * it and read strings through the typed getters. The salt that encrypts the files is set apart
 * from the salt in force during loading, so a mismatch can be staged. Language.MergedProjects and
 * LanguageEncrypt.EncryptionSalt are static, so every test provisions a new language id instead of
 * reusing files.
 */
using System;
using System.IO;
using System.Text;
using EvroRix.Localization;
using Xunit;

namespace nordara.Tests
{
    public class LanguageTests
    {
        /// <summary>
        /// Directory ids that group the items in the XML; the tests expect each typed getter to
        /// read from its directory, for example GetComplaintString from ComplaintDir.
        /// </summary>
        static readonly Guid InterfaceDir = new Guid("0E38C6AC-808D-41C4-B921-DA22B822F950");
        static readonly Guid ComplaintDir = new Guid("B10C8FD1-C28C-40E4-B7E5-19D5CF1AE33A");
        static readonly Guid OrganDir = new Guid("B5EACD00-7916-4464-BECB-92C7AC31FE46");
        static readonly Guid DiagnosisDir = new Guid("E33C7926-29C7-4FC0-BA59-3D3D802A635C");

        // Writes a project's file as DownloadLanguage does: grouped XML, encrypted with the salt, after a 16-byte version header.
        static void WriteLanguageFile(Guid languageId, Guid projectId, string salt, params Tuple<Guid, string, string>[] items)
        {
            var xml = new StringBuilder();
            xml.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            xml.AppendLine("<LANGDATA>");
            foreach (var item in items)
            {
                // Every item gets a DIRECTORY element of its own, so one directory id can appear
                // several times in a file, and the tests expect both interface items to be found.
                xml.AppendLine(string.Format(@"<DIRECTORY id=""{0}"">", item.Item1));
                // The item id is random; lookups go by the key attribute, which holds a Guid
                // string for organs, complaints and diagnoses.
                xml.AppendLine(string.Format(@"<ITEM id=""{0}"" key=""{1}"">", Guid.NewGuid(), item.Item2));
                xml.AppendLine("<VALUE><![CDATA[" + item.Item3 + "]]></VALUE>");
                // The extended text is the value plus " (more)", and the description getters are
                // checked against it.
                xml.AppendLine("<EXTENDED><![CDATA[" + item.Item3 + " (more)]]></EXTENDED>");
                xml.AppendLine("</ITEM>");
                xml.AppendLine("</DIRECTORY>");
            }
            xml.AppendLine("</LANGDATA>");

            var info = new LanguageFileInfo { Data = Encoding.UTF8.GetBytes(xml.ToString()) };
            // The salt is swapped only for this encryption and then put back, so the salt in force
            // during loading stays whatever Provision set.
            string saved = LanguageEncrypt.EncryptionSalt;
            LanguageEncrypt.EncryptionSalt = salt;
            LanguageEncrypt.EncryptFileData(info);
            LanguageEncrypt.EncryptionSalt = saved;

            Directory.CreateDirectory(PathMapUtil.ProjectPath(projectId));
            using (var stream = new FileStream(PathMapUtil.LanguagePath(projectId, languageId), FileMode.Create))
            {
                foreach (int part in new[] { 1, 0, 0, 0 }) stream.Write(BitConverter.GetBytes((uint)part), 0, 4);
                stream.Write(info.Data, 0, info.Data.Length);
            }
        }

        static Guid Provision(string salt)
        {
            // MergedProjects lives on across tests, so each project is added at most once.
            foreach (Guid project in new[] { LanguageProject.Mivolor, LanguageProject.Davo })
                if (!Language.MergedProjects.Contains(project)) Language.MergedProjects.Add(project);
            // The salt in force is always SN-TEST-0001, whatever salt the files are encrypted
            // with.
            LanguageEncrypt.EncryptionSalt = "SN-TEST-0001";
            Guid lang = Guid.NewGuid();
            Guid organ = Guid.NewGuid();
            // Both projects share the language id, and only Main_Title appears in both, to show
            // which project's value wins.
            WriteLanguageFile(lang, LanguageProject.Mivolor, salt,
                Tuple.Create(InterfaceDir, "Main_Title", "Mivolor title"),
                Tuple.Create(InterfaceDir, "Only_Mivolor", "From Mivolor"),
                Tuple.Create(OrganDir, "0f6a3e31-58a4-4d46-9d0b-2b7e2b1c1f11", "Liver"),
                Tuple.Create(DiagnosisDir, "7d3e5a10-4c2b-4f6e-8a91-3b5c7d9e1f33", "Gastritis"));
            WriteLanguageFile(lang, LanguageProject.Davo, salt,
                Tuple.Create(InterfaceDir, "Main_Title", "Davo title"),
                Tuple.Create(ComplaintDir, "5b4c4e0a-2f5e-4a83-9e7b-6b2d3a1c0d22", "Headache"));
            return lang;
        }

        [Fact]
        public void ChosenLanguageIsStoredAndLoadedAgain()
        {
            Guid lang = Provision("SN-TEST-0001");
            // Mivolor's file written with a two-part version: build and revision -1, stored as uint.
            using (var stream = new FileStream(PathMapUtil.LanguagePath(LanguageProject.Mivolor, lang), FileMode.Open))
            {
                // Offset 8 skips the first two parts, so the header now reads 1, 0, MaxValue,
                // MaxValue, and the file must still be accepted.
                stream.Position = 8;
                stream.Write(BitConverter.GetBytes(uint.MaxValue), 0, 4);
                stream.Write(BitConverter.GetBytes(uint.MaxValue), 0, 4);
            }

            Assert.True(Language.MakeDefaultLanguage(lang));
            Assert.Equal(lang, Language.GetSelectedLanguage());
            Assert.True(Language.LoadDefaultLanguage());

            // Main_Title is in both files and the Davo value is expected, while a key found in
            // only one project still comes through.
            Assert.Equal("Davo title", Language.GetInterfaceString("Main_Title"));
            Assert.Equal("From Mivolor", Language.GetInterfaceString("Only_Mivolor"));
            Assert.Equal("Davo title (more)", Language.GetInterfaceDescriptionString("Main_Title"));
            // An unknown interface key comes back as the key itself, whereas an unknown organ id
            // below gives an empty string.
            Assert.Equal("Unknown_Key", Language.GetInterfaceString("Unknown_Key"));
            // The uppercase literal parses to the same Guid as the lowercase key in the file.
            Assert.Equal("Headache", Language.GetComplaintString(new Guid("5B4C4E0A-2F5E-4A83-9E7B-6B2D3A1C0D22")));
            Assert.Equal("Liver", Language.GetOrganNameString(new Guid("0f6a3e31-58a4-4d46-9d0b-2b7e2b1c1f11")));
            Assert.Equal(string.Empty, Language.GetOrganNameString(Guid.NewGuid()));
            Assert.Equal("Gastritis", Language.GetDiagnosisNameString(new Guid("7d3e5a10-4c2b-4f6e-8a91-3b5c7d9e1f33")));
            Assert.Equal("Gastritis (more)", Language.GetDiagnosisDescriptionString(new Guid("7d3e5a10-4c2b-4f6e-8a91-3b5c7d9e1f33")));
        }

        [Fact]
        public void FilesOfAnotherSaltOrMissingAreRefused()
        {
            // Files encrypted with a salt other than the one in force fail to load, yet the
            // selection is still recorded.
            Guid other = Provision("SN-OTHER-0002");
            Assert.False(Language.MakeDefaultLanguage(other));
            Assert.Equal(other, Language.GetSelectedLanguage());

            Guid missing = Provision("SN-TEST-0001");
            // With one merged project's file gone, the language is refused even though the other
            // file is intact.
            File.Delete(PathMapUtil.LanguagePath(LanguageProject.Davo, missing));
            Assert.False(Language.MakeDefaultLanguage(missing));
        }
    }
}
