/*
 * Runs iolib's device search and device commands against separate processes that pose as serial
 * devices, started through StandIn. Each test calls Start, which records every process so Dispose
 * can close the shared Device instance and then stop them all, even after a failed assertion.
 * Search widens DeviceNameDefines.ValidDeviceNames and sets DEVICE_STANDIN_DIR only for the length
 * of the search, restoring both in finally. StartAsProgram opens the device, reads its serial and
 * sets the AES key from it; the tests then check replies, status flags and the lines each process
 * writes to its log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using iolib;
using iolib.Cryptography;
using Xunit;

namespace nordara.Tests
{
    /// <summary>A device stand-in (stubs/DeviceStandIn) on /dev/ttyUSB<n>, registered in dir; stopped by Dispose.</summary>
    sealed class StandIn : IDisposable
    {
        /// <summary>
        /// The running process; Dispose closes its standard input and waits up to 5 seconds before
        /// killing it.
        /// </summary>
        readonly Process process;
        /// <summary>
        /// Path prefix dir/ttyUSB&lt;n&gt;, to which ".log" and ".flags" are appended, e.g.
        /// dir/ttyUSB70.log for n = 70.
        /// </summary>
        readonly string files;

        public StandIn(string dir, int n, string type, params string[] options)
        {
            // With no options, n = 70 and type "BinaryFreq" give the arguments "DeviceStandIn.exe
            // /dev/ttyUSB70 BinaryFreq " (trailing space). The working directory is the test's
            // base directory so the relative exe name resolves; both streams are redirected so the
            // constructor can read the ready line and Dispose can close the input.
            var start = new ProcessStartInfo("mono", "DeviceStandIn.exe /dev/ttyUSB" + n + " " + type + " " + string.Join(" ", options))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            // Only the child's environment gets the directory here; the search reads it from the
            // test process's own environment, which Search sets.
            start.EnvironmentVariables["DEVICE_STANDIN_DIR"] = dir;
            process = Process.Start(start);
            files = Path.Combine(dir, "ttyUSB" + n);
            // Blocks until the first output line, so a search made after the constructor sees the
            // device; the assertion fails unless that line starts with "ready".
            Assert.StartsWith("ready", process.StandardOutput.ReadLine());
        }

        /// <summary>
        /// Read from disk on every access, so each call returns the log as it stands at that
        /// moment.
        /// </summary>
        public string[] Log => File.ReadAllLines(files + ".log");

        /// <summary>
        /// Overwrites the whole file, so each call passes the complete set: "connected" after
        /// "connected,phones" drops phones.
        /// </summary>
        public void SetFlags(string flags) => File.WriteAllText(files + ".flags", flags);

        public void Dispose()
        {
            // Closing the input is the stop request; the process gets 5000 ms to exit before Kill.
            process.StandardInput.Close();
            if (!process.WaitForExit(5000)) process.Kill();
        }
    }

    /// <summary>
    /// iolib's device jobs against device stand-ins (stubs/DeviceStandIn) that each test starts on
    /// /dev/ttyUSB70-79 and stops after; they register in their own directory, which the WMI
    /// stand-in reads during the search. Needs the pty shim in LD_PRELOAD (README).
    /// </summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// One directory shared by these tests; the form tests register in a different one.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "device-standin-tests");
        // The names Program.InitializeDevice accepts.
        static readonly string[] ProgramNames = { "Cyvotro_Lite_FREQ", "Cyvotro_Lite-Medical", "Cyvotro_SOLO_NLS", "Cyvotro_SOLO_FREQ", "Meditronic", "Cyvotro_Plazmotronic", "Cyvotro_Personal" };
        readonly List<StandIn> standIns = new List<StandIn>();

        /// <summary>
        /// Records the process before returning, so Dispose stops it even when the test fails right
        /// after.
        /// </summary>
        StandIn Start(int n, string type, params string[] options)
        {
            var standIn = new StandIn(Dir, n, type, options);
            standIns.Add(standIn);
            return standIn;
        }

        /// <summary>
        /// The extra names are appended to the program's seven, e.g. Search("Cyvotro_Ultrasound")
        /// accepts eight. The result is sorted by port name, so tests can index it: ttyUSB73 comes
        /// before ttyUSB75.
        /// </summary>
        static List<DeviceDescription> Search(params string[] moreNames)
        {
            string[] names = DeviceNameDefines.ValidDeviceNames;
            DeviceNameDefines.ValidDeviceNames = ProgramNames.Concat(moreNames).ToArray();
            Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", Dir);
            try
            {
                return DeviceSearcher.GetList().OrderBy(d => d.PortName).ToList();
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_STANDIN_DIR", null);
                DeviceNameDefines.ValidDeviceNames = names;
            }
        }

        /// <summary>What Program.InitializeDevice does with the device found.</summary>
        static ICyvotroDevice StartAsProgram(DeviceDescription description)
        {
            // Open must come before GetSerial, and SetAesKey needs the serial's ASCII bytes, so
            // the session key differs per device; commands that need the key only work after this.
            Device.SetInstance(description);
            Device.Instance.Open();
            string serial = Device.Instance.GetSerial();
            Device.Instance.SetAesKey(CyvotroAes.GetAesKey(), CyvotroAes.GetAesDefaultSalt(), Encoding.ASCII.GetBytes(serial));
            return Device.Instance;
        }

        public void Dispose()
        {
            // Instance is null when the test never set one; it is closed before the processes are
            // stopped, while the other end still runs.
            Device.Instance?.Close();
            standIns.ForEach(s => s.Dispose());
        }

        [Fact]
        public void SearchFindsOneOrSeveralDevicesAndPicksTheirTypes()
        {
            Start(70, "BinaryFreq");
            var one = Assert.Single(Search());
            Assert.Equal("/dev/ttyUSB70", one.PortName);
            Assert.Equal("Cyvotro_Lite_FREQ (/dev/ttyUSB70)", one.FriendlyName);
            Assert.Equal(DeviceDescription.InterfaceType.BinaryFreq, one.Type);

            // --name changes only the reported name; the type still follows the second argument,
            // so this device is BinaryFreq too.
            Start(71, "BinaryFreq", "--name", "Cyvotro_Lite-Medical");
            Start(72, "Text");
            Start(73, "BinaryPlazma");
            Start(74, "BinaryUltraSound");
            var found = Search("Cyvotro_Ultrasound");
            // Five devices from five processes, in port order, each with the type its process was
            // started as.
            Assert.Equal(new[] { "/dev/ttyUSB70", "/dev/ttyUSB71", "/dev/ttyUSB72", "/dev/ttyUSB73", "/dev/ttyUSB74" }, found.Select(d => d.PortName));
            Assert.Equal("BinaryFreq BinaryFreq Text BinaryPlazma BinaryUltraSound", string.Join(" ", found.Select(d => d.Type)));
            // Ultrasound is not among the program's names.
            Assert.Equal(4, Search().Count);
        }

        [Fact]
        public void SearchTellsApartPortsWhoseNamesStartAlike()
        {
            // /dev/ttyUSB7 is a prefix of /dev/ttyUSB70; each port must keep its own type, Text
            // and BinaryPlazma, rather than take the other's.
            Start(7, "Text");
            Start(70, "BinaryPlazma");
            var found = Search();
            Assert.Equal(new[] { "/dev/ttyUSB7", "/dev/ttyUSB70" }, found.Select(d => d.PortName));
            Assert.Equal("Text BinaryPlazma", string.Join(" ", found.Select(d => d.Type)));
        }

        [Fact]
        public void FreqDeviceStartsAsTheProgramStartsIt()
        {
            Start(70, "BinaryFreq");
            Device.SetInstance(Assert.Single(Search()));
            ICyvotroDevice device = Device.Instance;
            device.Open();
            Assert.True(device.IsConnected());
            string serial = device.GetSerial();
            Assert.Equal("SIM0000001", serial);
            // SetAesKey returns the device's result code; Packet.ERR_OK means the key was
            // accepted.
            Assert.Equal(Packet.ERR_OK, device.SetAesKey(CyvotroAes.GetAesKey(), CyvotroAes.GetAesDefaultSalt(), Encoding.ASCII.GetBytes(serial)));
            Assert.Equal("SIM_BinaryFreq_1.0", device.GetVersion());
            Assert.Equal(new Version(11, 0), device.GetProtocolVersion());
            DeviceStatus status = device.GetStatus();
            Assert.False(status.IsActive || status.IsBlocked || status.IsUnlimitedMode || status.IsFreqRunning);
            // A fresh BinaryFreq process reports both the frequency unit and the phones as
            // connected, and nothing active or running.
            Assert.True(status.IsFreqConnected && status.IsPhonesConnected);
        }

        [Fact]
        public void CommandsWhileTheBioInductorPollerRunsGetTheirOwnReplies()
        {
            var standIn = Start(70, "BinaryFreq");
            var device = StartAsProgram(Assert.Single(Search()));
            // Drops "phones" from the flags, so the device reports no phones when measuring.
            standIn.SetFlags("connected");
            // Without phones the measure starts the poller, which asks the status every 250 ms.
            Assert.Throws<BioInductorException>(() => device.WriteMeasureCommand());
            // For 2 s at one status request every 250 ms, about 8 poller requests interleave with
            // the GetSerial calls; every GetSerial must still get the serial and not a status
            // reply.
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 2000)
                Assert.Equal("SIM0000001", device.GetSerial());
            // Puts back both flags the process starts with.
            standIn.SetFlags("connected,phones");
        }

        [Fact]
        public void SessionKeyCarriesTheEncryptedClock()
        {
            Start(70, "BinaryFreq");
            var device = StartAsProgram(Assert.Single(Search()));
            var time = new DateTime(2030, 5, 17, 13, 45, 0);
            Assert.True(device.SetSystemTime(time));
            // The time set must come back exactly as read from the device.
            Assert.Equal(time, device.GetSystemTime());

            // A key from another secret does not reach the device: it cannot read the request.
            device.SetAesKey(new byte[32], CyvotroAes.GetAesDefaultSalt(), Encoding.ASCII.GetBytes(device.GetSerial()));
            // The failure is reported as false, not as an exception.
            Assert.False(device.SetSystemTime(time.AddDays(1)));
        }

        [Fact]
        public void FrequencyRunStartsAndStops()
        {
            var standIn = Start(70, "BinaryFreq");
            var device = StartAsProgram(Assert.Single(Search()));
            device.FreqStart(1, 1000, 2000, 30);
            Assert.True(device.GetStatus().IsFreqRunning);
            device.FreqStop();
            Assert.False(device.GetStatus().IsFreqRunning);
            // Binary devices log the arguments as type, start, end, time plus their result code
            // after "->"; 0 for both commands.
            Assert.Equal(new[] { "FreqStart type=1 start=1000 end=2000 time=30 -> 0", "FreqStop -> 0" }, standIn.Log.Where(l => l.StartsWith("Freq")));
        }

        [Fact]
        public void TextDeviceIdentifiesReportsAndRunsFrequencies()
        {
            var standIn = Start(72, "Text");
            // Set before the search so the device reports a short circuit once the frequency
            // starts.
            standIn.SetFlags("short");
            var device = StartAsProgram(Assert.Single(Search()));
            Assert.Equal(DeviceDescription.InterfaceType.Text, device.Description.Type);
            Assert.Equal("SIM0000001", device.GetSerial());
            Assert.Equal(new Version(1, 5), device.GetProtocolVersion());
            Assert.Equal("SIM_1.5_1.0.0", device.GetVersion());
            device.FreqStart(2, 1000, 2000, 30);
            DeviceStatus status = device.GetStatus();
            Assert.True(status.IsFreqRunning && status.IsFreqShortCircuit);
            Assert.False(status.IsActive || status.IsBlocked || status.IsFreqConnected);
            device.FreqStop();
            Assert.False(device.GetStatus().IsFreqRunning);
            // Text devices log the same arguments without a result code.
            Assert.Equal(new[] { "FreqStart type=2 start=1000 end=2000 time=30", "FreqStop" }, standIn.Log.Where(l => l.StartsWith("Freq")));
        }

        [Fact]
        public void PlazmaTaskListIsSentAndRun()
        {
            var plazma = Start(73, "BinaryPlazma");
            var personal = Start(75, "BinaryPersonal");
            var found = Search();
            // Both devices run the same steps; found[0] is ttyUSB73 and found[1] is ttyUSB75
            // because Search sorts by port.
            foreach (var standIn in new[] { plazma, personal })
            {
                var device = StartAsProgram(found[standIn == plazma ? 0 : 1]);
                // With no tasks the device refuses to start.
                Assert.Throws<InvalidOperationException>(() => device.TogglePlazmaWork(true));
                device.ClearPlazmaTaskList();
                device.SetPlazmaTask(1000, 2000, 30, 5, "Liver");
                device.SetPlazmaTask(3000, 4000, 60, 2, "Kidney");
                device.TogglePlazmaWork(true);
                Assert.Equal(new[] { "PlazmaToggle start tasks=0 -> 4", "PlazmaClear -> 0", "PlazmaTask start=1000 end=2000 time=30 distance=5 name=Liver -> 0",
                    "PlazmaTask start=3000 end=4000 time=60 distance=2 name=Kidney -> 0", "PlazmaToggle start tasks=2 -> 0" }, standIn.Log.Where(l => l.StartsWith("Plazma")));
            }
            Assert.Equal(DeviceDescription.InterfaceType.BinaryPlazma, found[0].Type);
            Assert.Equal(DeviceDescription.InterfaceType.BinaryPersonal, found[1].Type);
            // Reconnects to the plazma device after the loop left the personal one as Instance;
            // its run, started with two tasks, still shows as running, and GetStatus works here
            // without a session key.
            Device.SetInstance(found[0]);
            Device.Instance.Open();
            Assert.True(Device.Instance.GetStatus().IsFreqRunning);
        }

        [Fact]
        public void UltraSoundTogglesOnAndOff()
        {
            var standIn = Start(74, "BinaryUltraSound");
            Device.SetInstance(Assert.Single(Search("Cyvotro_Ultrasound")));
            var device = Device.Instance;
            device.Open();
            // The ultrasound device is found only with its extra name and reports protocol version
            // 13.0.
            Assert.Equal(new Version(13, 0), device.GetProtocolVersion());
            device.ToggleUltraSoundWork(true, 1000000, 50);
            device.ToggleUltraSoundWork(false, 0, 0);
            // Stopping passes freq 0 and cycle 0, and the log records them as given.
            Assert.Equal(new[] { "UltraSound start freq=1000000 cycle=50 -> 0", "UltraSound stop freq=0 cycle=0 -> 0" }, standIn.Log.Where(l => l.StartsWith("UltraSound")));
        }

        [Fact]
        public void SensorsBoardMeasures()
        {
            // The type name is used as the process accepts it; the device is found only with the
            // extra name, and its instance is cast to the sensor board's interface.
            var standIn = Start(76, "BinaryUlrasoundDebug");
            Device.SetInstance(Assert.Single(Search("Cyvotro_Enerscan")));
            var board = (IUltrasoundDebugDevice)Device.Instance;
            board.Open();
            Assert.Equal("SIM0000001", board.GetSerial());
            board.Init(true);
            board.ToggleTemperature(true);
            board.ToggleFingerprint(true);
            board.RunEcg(50);
            board.ToggleSpectrometr(true);
            var status = board.GetStatus();
            Assert.True(status.IsTemperatureSensor && status.IsFingerprintSensor && status.IsECGRunning && status.IsSpectrometerSensor);
            Assert.False(status.IsActive);
            // Switching temperature off returns the reading, 36.6 from the process, and clears
            // IsTemperatureSensor, as checked after ToggleFreq.
            Assert.Equal(36.6f, board.ToggleTemperature(false));
            Assert.Equal(16, board.GetFingerprintImage(1).Length);
            // RunEcg(50) yields 50 raw samples.
            Assert.Equal(50, board.GetRawEcg().Length);
            Assert.Equal(5, board.GetSpectrometrData().Count());
            Assert.Equal(72, board.GetPulseAndOxy(true, false));
            board.ToggleFreq(true, 100, 50);
            Assert.False(board.GetStatus().IsTemperatureSensor);
            Assert.Contains("ToggleFreq start freq=100 cycle=50 -> 0", standIn.Log);
        }

        [Fact]
        public void ActivationBlockAndInitCodesAreRefused()
        {
            Start(70, "BinaryFreq");
            Start(72, "Text");
            Start(73, "BinaryPlazma");
            // Runs over the BinaryFreq, Text and BinaryPlazma devices in port order; each refuses
            // a made-up activation code.
            foreach (var description in Search())
            {
                var device = StartAsProgram(description);
                Assert.False(device.Activate("123456"));
                // Blocking is not tried on the plazma device; unblock codes are 10 characters for
                // plazma and 12 for the others.
                if (description.Type != DeviceDescription.InterfaceType.BinaryPlazma) Assert.False(device.Block(true, null));
                Assert.False(device.Block(false, description.Type == DeviceDescription.InterfaceType.BinaryPlazma ? "1234567890" : "123456789012"));
                if (description.Type != DeviceDescription.InterfaceType.Text) Assert.False(device.InitCodes("SIM0000001", new[] { "123456" }, "1234567890"));
                // A null activation list counts as empty.
                Assert.Empty(device.GetActivationInfo() ?? new ActivationInfo[0]);
                Assert.False(device.GetStatus().IsActive);
            }
        }

        [Fact]
        public void SilentDeviceTimesOut()
        {
            // --silent keeps the process from answering, while it still registers and is found.
            Start(73, "BinaryPlazma", "--silent");
            Device.SetInstance(Assert.Single(Search()));
            Device.Instance.Open();
            var clock = Stopwatch.StartNew();
            Assert.Throws<TimeoutException>(() => Device.Instance.GetSerial());
            // The timeout must come between 500 ms and 3 s after the request.
            Assert.InRange(clock.ElapsedMilliseconds, 500, 3000);
        }
    }
}
