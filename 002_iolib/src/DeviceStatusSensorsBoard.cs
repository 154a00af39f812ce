/*
 * Decodes a sensors-board status into flags from the bits of its first two bytes; Data keeps a
 * copy of up to four bytes.
 */
using iolib.Cryptography;
using System;
using System.Collections.Generic;

namespace iolib
{
    public class DeviceStatusSensorsBoard
    {
        public Byte[] Data { get; private set; }

        public Boolean IsActive { get; private set; }        
        public Boolean IsPresenceSensor { get; private set; }
        public Boolean IsFingerprintSensor { get; private set; }
        public Boolean IsPulsometerSensor { get; private set; }
        public Boolean IsTemperatureSensor { get; private set; }
        public Boolean IsHumiditySensor { get; private set; }
        public Boolean IsSpectrometerSensor { get; private set; }
        public Boolean IsOxygenationSensor { get; private set; }
        public Boolean IsFingerprintImage { get; private set; }
        public Boolean IsECGRunning { get; private set; }
        public Boolean IsKGRReading { get; private set; }
        public Boolean IsKGRProximitySensor { get; private set; }

        /// <summary>
        /// Accepts 2 to 4 bytes: more than 4 makes CopyTo throw, and fewer than 2 fails at data[1].
        /// Bytes 2 and 3 only reach Data, zero-filled when the input is shorter.
        /// </summary>
        public DeviceStatusSensorsBoard(Byte[] data)
        {
            Data = new byte[4];
            data.CopyTo(Data, 0);
            // The bit order differs from DeviceStatus: here 0x40 of the first byte is IsActive.
            // For {0x41, 0x02}, IsActive, IsFingerprintSensor and IsECGRunning are true.
            IsFingerprintSensor = (data[0] & 0x01) > 0x00;
            IsPulsometerSensor = (data[0] & 0x02) > 0x00;
            IsPresenceSensor = (data[0] & 0x04) > 0x00;
            IsFingerprintImage = (data[0] & 0x08) > 0x00;
            IsTemperatureSensor = (data[0] & 0x10) > 0x00;
            IsHumiditySensor = (data[0] & 0x20) > 0x00;
            IsActive = (data[0] & 0x40) > 0x00;
            IsSpectrometerSensor = (data[0] & 0x80) > 0x00;
            IsOxygenationSensor = (data[1] & 0x01) > 0x00;
            IsECGRunning = (data[1] & 0x02) > 0x00;
            IsKGRReading = (data[1] & 0x04) > 0x00;
            IsKGRProximitySensor = (data[1] & 0x08) > 0x00;
        }
    }
}
