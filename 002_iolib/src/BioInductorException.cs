/*
 * A separate exception type with no members beyond those of Exception.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices.ComTypes;

namespace iolib
{
    public class BioInductorException : Exception
    {

    }
}
