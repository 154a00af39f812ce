/*
 * A LED id byte with a data array; copies of this struct share the array.
 */
using System;

namespace iolib
{
    public struct SpectrometrResult
    {
        public Byte LedId { get; set; }
        public Byte[] Data { get; set; }
    }
}
