/*
 * Holds fixed GUIDs, one per project. When one is passed as projectId to PathMapUtil.ProjectPath,
 * it becomes the name of the folder holding that project's .lng files.
 */
using System;

namespace EvroRix.Localization
{
    /// <summary>
    /// Id проектов для локализации (это часть имени файла локализации)
    /// </summary>
    public static class LanguageProject
    {
        public readonly static Guid Mivolor = new Guid("DFF410BA-DC5A-414A-A8C0-85CCC4F9ED5B");
        public readonly static Guid Davo = new Guid("DDC4556A-E03A-412E-8882-C9DC14C869EF");
        public readonly static Guid Sinergus = new Guid("F3407FA9-545B-408F-A31E-7D8DD5797A02");
        public readonly static Guid FastScaner = new Guid("2AFC5DE4-D7CB-4EC8-998C-63C824DE62DD");
        public readonly static Guid BaseStok = new Guid("06BD48FA-EBE0-4D2E-9B9C-273F34806895");
    }
}
