/*
 * An index paired with a date; GetActivationInfo returns a sequence of these.
 */
using System;

namespace iolib
{
    public class ActivationInfo
    {
        public int Index { get; set; }
        public DateTime Date { get; set; }
    }
}
