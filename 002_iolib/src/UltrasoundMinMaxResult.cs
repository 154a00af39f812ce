/*
 * Three Int32 values, Min, Max and Avr, held together as one value type.
 */
using System;

namespace iolib
{
    public struct UltrasoundMinMaxResult
    {
        public Int32 Min { get; set; }
        public Int32 Max { get; set; }
        public Int32 Avr { get; set; }
    }
}
