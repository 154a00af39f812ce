/*
 * Pairs a Version with the byte payload that LanguageEncrypt rewrites in place.
 */
using System;

namespace EvroRix.Localization
{
    public class LanguageFileInfo
    {
        public Version Version;
        public byte[] Data;
    }
}
