/*
 * Builds the list of supported devices on serial ports. It joins the port names from SerialPort
 * with the Windows Plug and Play entities whose caption holds "(COMn)". An entity is kept only if
 * its description contains a name from DeviceNameDefines.ValidDeviceNames. Each entry's interface
 * type is then set from the names found in its caption. One name needs a live echo probe on the
 * port, so listing can open ports and wait for a timeout.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace iolib
{
    public static class DeviceSearcher
    {
        class FriendlyNameComparer : IEqualityComparer<string>
        {
            /// <summary>
            /// Enumerable.Contains passes each listed name as x and the device description as y, so
            /// this asks whether the description contains the name, ignoring case.
            /// </summary>
            public bool Equals(string x, string y)
            {
                return y.ToLower().Contains(x.ToLower());
            }

            /// <summary>
            /// A constant hash sends every pair to Equals if a hash-based operation uses this
            /// comparer.
            /// </summary>
            public int GetHashCode(string obj)
            {
                return 0;
            }
        }
        public static IEnumerable<DeviceDescription> GetList()
        {
            List<DeviceDescription> deviceDescriptions = new List<DeviceDescription>();
            //после установки дров на ftdi nls в портах появилось 3 устройства... поэтому надо ставить эти дрова отдельно
            // 0 - USB Serial port COM2 индивидуальный серийный номер
            // 1 - USB Serial converter COM2 серийный номер одинков для всех трех устройств
            // 2 - USB Serial port for COM2 V 2.0+ серийный номер одинаков для всех трех устройств

            var ports = SerialPort.GetPortNames().Distinct().ToArray();
            // Entities whose caption names no current port are skipped; each match adds one entry.
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
            using (var results = searcher.Get())
            {
                foreach (ManagementObject queryObj in results)
                using (queryObj)
                {
                    var name = (string)queryObj["Caption"];
                    // The filter below checks this Description, while the caption is stored as
                    // FriendlyName and drives the later type checks.
                    var friendlyName = (string)queryObj["Description"];
                    foreach (var port in ports)
                    {
                        // The port in parentheses, so "COM1" does not match a caption with "(COM10)".
                        if (name.Contains("(" + port + ")"))
                        {
                            bool isFriendlyNameValidDevice = DeviceNameDefines.ValidDeviceNames.Contains<string>(friendlyName, new FriendlyNameComparer());
                            if (isFriendlyNameValidDevice)
                            {
                                deviceDescriptions.Add(new DeviceDescription()
                                {
                                    Type = DeviceDescription.InterfaceType.Text,
                                    PortName = port,
                                    FriendlyName = name
                                });
                            }
                        }
                    }
                }
            }


            // Each check is a separate if, not else-if, so when a caption holds several names the
            // last matching one wins. A caption with none keeps Text.
            foreach (var dd in deviceDescriptions)
            {
                if (dd.FriendlyName.Contains(DeviceNameDefines.CyvotroLiteFreq))
                {
                    // Opens the port and sends an echo, which can block until the probe's read
                    // times out when nothing answers.
                    dd.Type = Device.CheckDeviceInterfaceType(dd);
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.CyvotroLiteMedical))
                {
                    dd.Type = DeviceDescription.InterfaceType.BinaryFreq;
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.CyvotroSoloNLS))
                {
                    dd.Type = DeviceDescription.InterfaceType.Text;
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.CyvotroSoloFreq))
                {
                    dd.Type = DeviceDescription.InterfaceType.Text;
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.Meditronic))
                {
                    dd.Type = DeviceDescription.InterfaceType.BinaryFreq;
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.Plazmatronic))
                {
                    dd.Type = DeviceDescription.InterfaceType.BinaryPlazma;
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.UltraSound))
                {
                    dd.Type = DeviceDescription.InterfaceType.BinaryUltraSound;
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.CyvotroPersonal))
                {
                    dd.Type = DeviceDescription.InterfaceType.BinaryPersonal;
                }
                if (dd.FriendlyName.Contains(DeviceNameDefines.UltraSoundDebug))
                {
                    dd.Type = DeviceDescription.InterfaceType.BinaryUlrasoundDebug;
                }
            }
            return deviceDescriptions.ToArray();
        }
    }
}
