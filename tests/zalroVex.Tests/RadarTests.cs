using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The radar link as RadarMonitor opens it after the radar settings window's submit: RadarDataManager connects to the
    // device stand-in (stubs/RadarDevice), cuts its stream at the zero bytes and hands each document to RadarMonitor's
    // parser on the Swing page. RadarMonitor sits on an inactive object: the lists it draws into come with the views.
    public class RadarTests
    {
        static RadarMonitor Monitor(RadarType type, int port)
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene();
            PlayerLoop.RunFrames(30);
            // The raw reads would be logged into the repository's Assets folder (Application.dataPath).
            Base.It.ConfigData.isLogRawRadarData = false;
            // The Swing page, without the page event: its listeners draw into the views too.
            MainUIContext.Instance._currentPage = PageType.Swing;
            GameObject host = new GameObject("RadarMonitor");
            host.SetActive(false);
            RadarMonitor monitor = host.AddComponent<RadarMonitor>();
            monitor.radarType = type;
            monitor.ip = "127.0.0.1";
            monitor.port = port;
            // RadarMonitor's Update asks RadarDataManager for the link state every frame, so it has started before a connect.
            Assert.False(MonoSingleton<RadarDataManager>.Instance.isConnected);
            PlayerLoop.RunFrame();
            return monitor;
        }

        static TcpListener Device(string shotsFile)
        {
            return RadarDevice.Program.Start(0, Path.Combine(Environment.GetEnvironmentVariable("ZALROVEX_ROOT"), "stubs/RadarDevice", shotsFile));
        }

        static int Port(TcpListener listener)
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        // Runs frames until the monitor has queued `count` shots; RadarDataManager hands over at most one a frame, and the
        // monitor fills the same RadarRealData each time, so each shot's figures are noted as it comes.
        static void Shots(RadarMonitor monitor, List<string> shots, int count)
        {
            for (int i = 0; i < 400 && monitor.listFlightData.Count < count; i++)
            {
                int before = monitor.listFlightData.Count;
                Thread.Sleep(5);
                PlayerLoop.RunFrame();
                RadarRealData d = monitor.radarRealData;
                if (monitor.listFlightData.Count > before)
                    shots.Add(d.radarType + ": " + d.ClubSpeed.title + " " + d.ClubSpeed.value + ", " + d.Carry.title + " " + d.Carry.value);
            }
        }

        [Fact]
        public void FlightScope_TwoShots_WrongPortLeavesTheLinkDown_ReconnectAndClose()
        {
            TcpListener device = Device("flightscope-shots.xml");
            RadarMonitor monitor = Monitor(RadarType.FilghtScope, Port(device));
            List<string> logs = new List<string>();
            Application.LogCallback log = (message, stack, type) => logs.Add(message);
            Application.logMessageReceived += log;
            RadarDataManager radar = MonoSingleton<RadarDataManager>.Instance;
            List<string> shots = new List<string>();
            try
            {
                monitor.startConnentRadar();
                Shots(monitor, shots, 2);
                Assert.Equal(new[] { "FilghtScope: Clubhead Speed 42.5, Carry 187.3", "FilghtScope: Clubhead Speed 44, Carry 201" }, shots);
                // The liveness probe (1 s after the start, then every 2 s) finds the link up.
                PlayerLoop.RunFrames(70);
                Assert.True(radar.isConnected);

                // A port nothing listens on: the reader's connect fails and ends it, the probe marks the link down.
                TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                monitor.port = Port(closed);
                closed.Stop();
                monitor.startConnentRadar();
                PlayerLoop.RunFrames(70);
                Assert.False(radar.isConnected);
                Assert.Equal(2, monitor.listFlightData.Count);

                // The right port again: the device sends its shots to the new connection.
                monitor.port = Port(device);
                monitor.startConnentRadar();
                Shots(monitor, shots, 4);
                Assert.Equal(shots[0], shots[2]);
                Assert.Equal(shots[1], shots[3]);
                monitor.disConnectRadar();
                Assert.False(radar.isRunning);
                Assert.False(radar.isConnected);
                Assert.DoesNotContain(logs, m => m.Contains("Exception"));
            }
            finally
            {
                Application.logMessageReceived -= log;
                device.Stop();
            }
        }

        [Fact]
        public void TrackMan_TwoShots()
        {
            TcpListener device = Device("trackman-shots.xml");
            RadarMonitor monitor = Monitor(RadarType.TrackMan, Port(device));
            List<string> shots = new List<string>();
            try
            {
                monitor.startConnentRadar();
                Shots(monitor, shots, 2);
                Assert.Equal(new[] { "TrackMan: Club Speed 41.8, Carry 182.6", "TrackMan: Club Speed 45.2, Carry 205.4" }, shots);
                monitor.disConnectRadar();
            }
            finally
            {
                device.Stop();
            }
        }
    }
}
