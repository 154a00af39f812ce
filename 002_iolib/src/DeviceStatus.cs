/*
 * Decodes a two-byte device status into flags, one bit each: eight from the first byte and four
 * from the low bits of the second.
 */
using iolib.Cryptography;
using System;
using System.Collections.Generic;

namespace iolib
{
    public class DeviceStatus
    {
        public Byte[] Data { get; private set; }

        /// <summary>
        /// Setters are public so a device can fill in a status it never read, as
        /// CyvotroPersonalBinaryDevice does.
        /// </summary>
        public Boolean IsActive { get; set; }
        public Boolean IsBlocked { get; set; }
        public Boolean IsFreqConnected { get; set; }
        public Boolean IsFreqShortCircuit { get; set; }
        public Boolean IsPhonesActive { get; set; }
        public Boolean IsRadioModule { get; set; }
        public Boolean IsTestMode { get; set; }
        public Boolean IsUnlimitedMode { get; set; }
        public Boolean IsRealTimePulseMode { get; set; }
        public Boolean IsPhonesConnected { get; set; }
        public Boolean IsFreqRunning { get; set; }
        public Boolean IsReprinterConnected { get; set; }

        /// <summary>
        /// The data must hold exactly 2 bytes: a longer array makes CopyTo throw, and a shorter one
        /// fails at data[1]. For {0x03, 0x02}, IsActive, IsBlocked and IsPhonesConnected are true
        /// and all else is false.
        /// </summary>
        public DeviceStatus(Byte[] data)
        {
            Data = new byte[2];
            data.CopyTo(Data, 0);
            IsActive            = (data[0] & 0x01)>0x00;
            IsBlocked           = (data[0] & 0x02)>0x00;
            IsFreqConnected     = (data[0] & 0x04)>0x00;
            IsFreqShortCircuit  = (data[0] & 0x08)>0x00;
            IsPhonesActive      = (data[0] & 0x10)>0x00;
            IsRadioModule       = (data[0] & 0x20)>0x00;
            IsTestMode          = (data[0] & 0x40)>0x00;
            IsUnlimitedMode     = (data[0] & 0x80)>0x00;
            IsRealTimePulseMode = (data[1] & 0x01)>0x00;
            IsPhonesConnected   = (data[1] & 0x02)>0x00;
            IsFreqRunning       = (data[1] & 0x04)>0x00;
            IsReprinterConnected = (data[1] & 0x08)>0x00;
        }
    }
}
