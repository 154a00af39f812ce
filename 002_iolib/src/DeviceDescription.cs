/*
 * Describes one found serial device: protocol type, port name and display text; ToString returns
 * the display text.
 */
using System;

namespace iolib
{
    public class DeviceDescription
    {
        public enum InterfaceType
        {
            /// <summary>
            /// Text is 0, so a new description starts as Text.
            /// </summary>
            Text = 0,
            BinaryFreq,
            BinaryPlazma,
            BinaryUltraSound,
            BinaryPersonal,
            BinaryUlrasoundDebug,
        }
        public InterfaceType Type { get; set; }
        public string PortName { get; set; }
        public string FriendlyName { get; set; }
        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
