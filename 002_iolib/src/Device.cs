/*
 * Holds the one current device as process-wide static state and builds device objects from a
 * DeviceDescription by its interface type. SetInstance records the description and closes any
 * previous device before the replacement is created. CheckDeviceInterfaceType opens the port
 * itself with a trial echo to tell a binary device from a text one.
 */
using iolib.DeviceImplementations;
using System;

namespace iolib
{
    public static class Device
    {
        public static ICyvotroDevice Instance { get; private set; }
        public static DeviceDescription DeviceDescription { get; private set; }
        public static void SetInstance(DeviceDescription deviceDesc)
        {
            DeviceDescription = deviceDesc;
            if (Instance != null)
            {
                Instance.Close();
                Instance = null;
            }

            Instance = CreateInstance(deviceDesc);
        }

        /// <summary>
        /// A type with no case here, or an out-of-range enum value, gives null, so SetInstance then
        /// leaves Instance null.
        /// </summary>
        public static ICyvotroDevice CreateInstance(DeviceDescription deviceDesc)
        {
            switch (deviceDesc.Type)
            {
                case DeviceDescription.InterfaceType.Text:
                    return new v10_TextDevice(deviceDesc);

                case DeviceDescription.InterfaceType.BinaryFreq:
                    return new v11_BinaryDevice(deviceDesc);

                case DeviceDescription.InterfaceType.BinaryPlazma:
                    return new PlazmatronicBinaryDevice(deviceDesc);

                case DeviceDescription.InterfaceType.BinaryUltraSound:
                    return new UltraSoundBinaryDevice(deviceDesc);

                case DeviceDescription.InterfaceType.BinaryPersonal:
                    return new CyvotroPersonalBinaryDevice(deviceDesc);

                case DeviceDescription.InterfaceType.BinaryUlrasoundDebug:
                    return new SensorsBoardBinaryDevice(deviceDesc);  
            }

            return null;
        }

        

        
        /// <summary>
        /// Any failure yields Text: the port will not open, the reply times out, or the result code
        /// is not ERR_OK. The finally closes the port on every path so the chosen device can open
        /// it afterwards.
        /// </summary>
        public static DeviceDescription.InterfaceType CheckDeviceInterfaceType(DeviceDescription deviceDescription)
        {
            var bd = new v11_BinaryDevice(deviceDescription);
            try
            {
                bd.Open();
                var response = bd.ProcessCommand(Packet.CMD_ECHO, null);
                if (response.ResultCode == Packet.ERR_OK)
                {
                    return DeviceDescription.InterfaceType.BinaryFreq;
                }
            }
            catch (Exception e)
            {

            }
            finally
            {
                bd.Close();
            }
            return DeviceDescription.InterfaceType.Text;
        }
    }
}
