using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Client.Utils;
using Com.Torvafen.PNSerialPort;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace zalroVex.Tests
{
    // The sensor hub link as the program joins it: DependencyInjection reads the options file, switches the
    // socket to the serial simulator, the socket opens it and parses the frames the simulator replays.
    public class SensorLinkTests
    {
        // Up-link long data frame: FD 04 seq B0(hub) A0(host) dataType totalLen payload parity FE.
        static byte[] HubFrame(byte seq, byte dataType, params byte[] payload)
        {
            var f = new List<byte> { 0xFD, 0x04, seq, 0xB0, 0xA0, dataType, (byte)(payload.Length + 9) };
            f.AddRange(payload);
            f.Add(f.Aggregate((byte)0, (p, b) => (byte)(p ^ b)));
            f.Add(0xFE);
            return f.ToArray();
        }

        // Version bytes: b0 = sub<<4 | ctrl, b1 = main<<4, b2 = test.
        static readonly byte[] HubBoot = { 0x01, 0x10, 0x02 }, HubApp = { 0x14, 0x20, 0x07 };
        static byte[] HubVersionFrame() { return HubFrame(1, 0x01, HubBoot.Concat(HubApp).ToArray()); }

        // Per sensor: id, m4 version, 3 unused bytes, m0 version, boot version.
        static byte[] SensorVersionFrame()
        {
            return HubFrame(2, 0x71,
                0x11, 0x23, 0x10, 0x05, 0, 0, 0, 0x12, 0x30, 0x01, 0x01, 0x10, 0x00,
                0x12, 0x24, 0x10, 0x06, 0, 0, 0, 0x13, 0x30, 0x02, 0x02, 0x10, 0x01);
        }

        // Per sensor: id, unused byte, level in the top 3 bits.
        static byte[] PowerFrame() { return HubFrame(3, 0x72, 0x11, 0x00, 0xA0, 0x12, 0x00, 0x60); }

        static string Hex(IEnumerable<byte> bytes)
        {
            return string.Join(" ", bytes.Select(b => b.ToString("X2")));
        }

        static PNSerialPortSocket Open(params byte[][] reads)
        {
            TestRun.NewScene();
            string dir = Path.Combine(Directory.GetCurrentDirectory(), ApplicationExtensionArgus.EXTENSION_DIRECTORY);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, ApplicationExtensionArgus.EXTENSION_ARGUS_FILE), "{\"SerialPortSimu\":true}");
            File.WriteAllLines(Path.Combine(dir, "positiondata1.txt"), reads.Select(Hex));

            new GameObject("DependencyInjection").AddComponent<DependencyInjection>();
            PlayerLoop.RunFrame();
            PNSerialPortSocket socket = MonoSingleton<PNSerialPortSocket>.Instance;
            // The socket made by DependencyInjection's Start is started (and opens its device) in the same frame.
            Assert.IsType<PNSerialPortDeviceSimu>(socket.myDevice);
            Assert.Equal(SerialPortStatus.PortOpened, socket.myDevice.IsDeviceOpenning());
            // A caller asking again, as the sensor steps do, is told the port is open.
            var opened = new List<SerialPortStatus>();
            socket.OnPNSerialPortOpenResult += (s, status) => opened.Add(status);
            socket.StartHubConnection();
            Assert.Equal(new[] { SerialPortStatus.PortOpened }, opened);
            return socket;
        }

        // The simulator hands out at most one line per 25 ms of wall-clock time.
        static void Pump(int reads)
        {
            for (int i = 0; i < reads; i++)
            {
                Thread.Sleep(30);
                PlayerLoop.RunFrame();
            }
        }

        [Fact]
        public void Link_OpensAndParsesHubSensorVersionsAndPower()
        {
            PNSerialPortSocket socket = Open(HubVersionFrame(), SensorVersionFrame(), PowerFrame());
            Pump(6);

            Assert.Equal("1.0.1.2", socket.hubVersion.bootVer.str());
            Assert.Equal("2.1.4.7", socket.hubVersion.appVer.str());
            Assert.Equal(new[] { 0x11, 0x12 }, socket.sensorsVersion.Select(v => v.sensorId));
            Assert.Equal("1.2.3.5", socket.sensorsVersion[0].m4Ver.str());
            Assert.Equal("3.1.2.1", socket.sensorsVersion[0].m0Ver.str());
            Assert.Equal("1.0.1.0", socket.sensorsVersion[0].bootVer.str());
            Assert.Equal("1.2.4.6", socket.sensorsVersion[1].m4Ver.str());
            Assert.Equal(new[] { 0x11, 0x12 }, socket.currentSensorsPowerInfo.Select(p => p.sensorId));
            Assert.Equal(new[] { 5, 3 }, socket.currentSensorsPowerInfo.Select(p => p.powerLevel));
        }

        // Records what the socket writes; everything else goes to the simulator.
        class Recorder : IComDevice
        {
            readonly IComDevice inner;
            public readonly List<byte[]> Written = new List<byte[]>();
            public Recorder(IComDevice inner) { this.inner = inner; }
            public string[] GetAvailableDevices() { return inner.GetAvailableDevices(); }
            public void OpenDevice() { inner.OpenDevice(); }
            public SerialPortStatus OpenConnection(params object[] p) { return inner.OpenConnection(p); }
            public int DeviceWrite(byte[] data, int len) { Written.Add(data.Take(len).ToArray()); return inner.DeviceWrite(data, len); }
            public int DeviceRead(ref byte[] buffer, int len) { return inner.DeviceRead(ref buffer, len); }
            public SerialPortStatus IsDeviceOpenning() { return inner.IsDeviceOpenning(); }
            public bool CloseDevice() { return inner.CloseDevice(); }
            public bool DestroyDevice() { return inner.DestroyDevice(); }
            public bool RegisterReceivedDataCallback(PNSerialPortReceivedDataCallback h) { return inner.RegisterReceivedDataCallback(h); }
            public bool RegisterSerialPortStatusChangedCallback(PNSerialPortStatusChangedCallback h) { return inner.RegisterSerialPortStatusChangedCallback(h); }
        }

        [Fact]
        public void Command_GoesOutOnceAsTheBuiltFrame()
        {
            PNSerialPortSocket socket = Open(PowerFrame());
            var recorder = new Recorder(socket.myDevice);
            socket.myDevice = recorder;

            socket.Cmd_GetSensorsPowerInfo();
            PlayerLoop.RunFrames(30);

            // Query (02) for data type 72 from host A0 to hub B0, sequence 1; parity = XOR of the bytes before it.
            byte[] expected = { 0xFD, 0x01, 0x01, 0xA0, 0xB0, 0x02, 0x72, 0x00, 0x00, 0x00, 0x00, 0x9D, 0xFE };
            Assert.Equal(expected, PNSerialPortFrame_Command.getHubCommandStream(1, 0x02, new byte[] { 0x72, 0, 0, 0, 0 }));
            Assert.Single(recorder.Written);
            Assert.Equal(Hex(expected), Hex(recorder.Written[0]));
        }

        [Fact]
        public void FrameRules_BadParityAndCutFramesAreDroppedAndTheNextFrameStillParses()
        {
            byte[] badParity = HubVersionFrame();
            badParity[badParity.Length - 2] ^= 0x01;
            byte[] cut = HubVersionFrame().Take(10).ToArray();
            PNSerialPortSocket socket = Open(badParity.Concat(PowerFrame()).ToArray(), cut.Concat(SensorVersionFrame()).ToArray());
            Pump(6);

            Assert.Equal("0.0.0.0", socket.hubVersion.appVer.str());
            Assert.Equal(new[] { 5, 3 }, socket.currentSensorsPowerInfo.Select(p => p.powerLevel));
            Assert.Equal(new[] { 0x11, 0x12 }, socket.sensorsVersion.Select(v => v.sensorId));
        }

        [Fact]
        public void FrameRules_FramesSplitAcrossReadsAreBothParsed()
        {
            // Cuts before the type byte is trusted and right after the long frame's length byte.
            byte[] hub = HubVersionFrame(), sensors = SensorVersionFrame();
            PNSerialPortSocket socket = Open(hub.Take(3).ToArray(),
                hub.Skip(3).Concat(sensors.Take(7)).ToArray(), sensors.Skip(7).ToArray());
            Pump(4);

            Assert.Equal("2.1.4.7", socket.hubVersion.appVer.str());
            Assert.Equal("1.2.4.6", socket.sensorsVersion[1].m4Ver.str());
        }
    }
}
