// Stand-in for the FlightScope radar library (EDH.GolfSensor.GolfSensorLocal, a device library not available here).
// Open connects over TCP; each line the device sends is a JSON object whose members name GolfSensorResult's
// fields, and raises ResultAvailable.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace EDH.GolfSensor.GolfSensorLocal
{
    public delegate void ResultAvailableHandler(GolfSensorLocal sender, GolfSensorResult result, string guid);

    public class GolfSensorResult
    {
        public double CarryDistance { get; set; }
        public double ClubheadSpeed { get; set; }
        public double Smash { get; set; }
        public double ClubStrikeDirectionDeg { get; set; }
        public double ClubFaceAngleDeg { get; set; }
        public double LaunchSpeed { get; set; }
        public double ClubAttackAngleDeg { get; set; }
        public double LaunchElevDeg { get; set; }
        public double LaunchAzimDeg { get; set; }
        public double ClubSwingPlaneTiltDeg { get; set; }
        public double ClubSwingPlaneRotationDeg { get; set; }
    }

    public class ExtendedStatus
    {
    }

    public class GolfSensorLocal
    {
        public event ResultAvailableHandler ResultAvailable;

        public bool Open(string host, UInt16 port)
        {
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(host, port);
            }
            catch (SocketException)
            {
                client.Dispose();
                return false;
            }
            Thread reader = new Thread(() => Read(client)) { IsBackground = true };
            reader.Start();
            return true;
        }

        void Read(TcpClient client)
        {
            using (client)
            using (StreamReader lines = new StreamReader(client.GetStream()))
            {
                string line;
                while ((line = lines.ReadLine()) != null)
                {
                    GolfSensorResult result = JsonSerializer.Deserialize<GolfSensorResult>(line);
                    ResultAvailableHandler handler = ResultAvailable;
                    if (handler != null)
                        handler(this, result, Guid.NewGuid().ToString());
                }
            }
        }
    }
}
