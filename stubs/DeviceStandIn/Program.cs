// Stand-in for a therapy device on a serial port (the hardware iolib talks to). It asks socat for a
// pseudo-terminal linked as the given /dev/ttyUSBnn (which SerialPort.GetPortNames lists) and
// relays it through socat's stdin/stdout, registers the port and its device name for the WMI
// stand-in (stubs/System.Management), and answers as one device type, per DEVICE.md §4:
//   mono DeviceStandIn.exe <port> <type> [--name <device name>] [--serial <serial>] [--flags <f,..>] [--silent]
// <type> is an iolib InterfaceType: Text, BinaryFreq, BinaryPlazma, BinaryUltraSound, BinaryPersonal,
// BinaryUlrasoundDebug. It never reports the device activated or unlimited and refuses every
// activation, unblock and init code. Files in $DEVICE_STANDIN_DIR (else <temp>/device-standin/, the
// directory the WMI stand-in reads), named after the port:
//   ttyUSBnn.device  registration read by the WMI stand-in (removed on exit);
//   ttyUSBnn.log     one line per request received, e.g. "FreqStart type=1 start=1000 end=2000 time=30 -> 0";
//   ttyUSBnn.flags   optional, written by a test: status flags "connected", "short", "phones",
//                    read at every status request (else --flags; default connected,phones).
// It prints "ready" once the port is there; it stops at end of stdin (or a line on it).
using iolib;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace DeviceStandIn
{
    static class Program
    {
        static readonly string Dir = Environment.GetEnvironmentVariable("DEVICE_STANDIN_DIR") ?? Path.Combine(Path.GetTempPath(), "device-standin");
        static string port, logFile, flagsFile, registration;
        static string[] startFlags = { "connected", "phones" };
        static Process socat;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: DeviceStandIn.exe <port> <type> [--name N] [--serial S] [--flags connected,short,phones] [--silent]");
                return 2;
            }
            port = args[0];
            var type = (DeviceDescription.InterfaceType)Enum.Parse(typeof(DeviceDescription.InterfaceType), args[1]);
            string name = Option(args, "--name") ?? DefaultName(type);
            string serial = Option(args, "--serial") ?? "SIM0000001";
            if (Option(args, "--flags") != null) startFlags = Option(args, "--flags").Split(',');
            bool silent = args.Contains("--silent");

            Directory.CreateDirectory(Dir);
            string baseName = Path.Combine(Dir, Path.GetFileName(port));
            logFile = baseName + ".log";
            flagsFile = baseName + ".flags";
            registration = baseName + ".device";
            File.Delete(logFile);
            File.Delete(flagsFile);

            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + port + " STDIO")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            for (int i = 0; i < 100 && !File.Exists(port); i++) Thread.Sleep(50);
            if (!File.Exists(port))
            {
                Console.Error.WriteLine("socat did not create " + port);
                Stop(1);
            }
            File.WriteAllText(registration, name);
            new Thread(() => { Console.In.ReadLine(); Stop(0); }) { IsBackground = true }.Start();
            Console.WriteLine("ready: " + name + " (" + port + ") as " + type);

            Stream input = socat.StandardOutput.BaseStream, output = socat.StandardInput.BaseStream;
            if (type == DeviceDescription.InterfaceType.Text)
                new TextDevice(serial).Serve(input, silent ? null : output);
            else
                new BinaryDevice(type, serial).Serve(input, silent ? null : output);
            Stop(0);
            return 0;
        }

        static string Option(string[] args, string key)
        {
            int i = Array.IndexOf(args, key);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        }

        static string DefaultName(DeviceDescription.InterfaceType type)
        {
            switch (type)
            {
                case DeviceDescription.InterfaceType.Text: return DeviceNameDefines.CyvotroSoloNLS;
                case DeviceDescription.InterfaceType.BinaryPlazma: return DeviceNameDefines.Plazmatronic;
                case DeviceDescription.InterfaceType.BinaryUltraSound: return DeviceNameDefines.UltraSound;
                case DeviceDescription.InterfaceType.BinaryPersonal: return DeviceNameDefines.CyvotroPersonal;
                case DeviceDescription.InterfaceType.BinaryUlrasoundDebug: return DeviceNameDefines.UltraSoundDebug;
                default: return DeviceNameDefines.CyvotroLiteFreq;
            }
        }

        /// <summary>Appends one line about a request to the port's log.</summary>
        public static void Log(string line)
        {
            File.AppendAllText(logFile, line + "\n");
        }

        /// <summary>True when the status flag is set in the flags file, or else on the command line.</summary>
        public static bool Flag(string flag)
        {
            var flags = File.Exists(flagsFile) ? File.ReadAllText(flagsFile).Split(new[] { ',', ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries) : startFlags;
            return flags.Contains(flag);
        }

        static void Stop(int code)
        {
            File.Delete(registration);
            try
            {
                // At end of its input socat removes its link and exits.
                socat.StandardInput.Close();
                if (!socat.WaitForExit(2000))
                {
                    socat.Kill();
                    File.Delete(port);
                }
            }
            catch (Exception) { }
            Environment.Exit(code);
        }
    }
}
