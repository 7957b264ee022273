// Stand-in for a FlightScope or TrackMan radar on the network (RadarDataManager's TCP peer): listens on 127.0.0.1 at
// the port given and sends each client that connects the XML documents of the shots file given, in order, each ended
// by a zero byte, as the radar sends its results. What the client sends (its one-byte liveness probe) is read and
// dropped; the connection stays open until the client closes it or the device stops (its listener stopped).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RadarDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: RadarDevice PORT SHOTS_FILE");
                return 2;
            }
            Start(int.Parse(args[0]), args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        // Reads the shots, listens (port 0: a free port, see the listener's LocalEndpoint) and serves on background threads.
        public static TcpListener Start(int port, string shotsFile)
        {
            List<byte[]> shots = ReadShots(shotsFile);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("radar device: listening on " + listener.LocalEndpoint + ", " + shots.Count + " shots from " + shotsFile);
            Thread accept = new Thread(() => Accept(listener, shots));
            accept.IsBackground = true;
            accept.Start();
            return listener;
        }

        // A document runs from one XML declaration to the next (or the end of the file); text before the first is skipped.
        static List<byte[]> ReadShots(string shotsFile)
        {
            string text = File.ReadAllText(shotsFile);
            List<byte[]> shots = new List<byte[]>();
            int start = text.IndexOf("<?xml", StringComparison.Ordinal);
            while (start >= 0)
            {
                int next = text.IndexOf("<?xml", start + 1, StringComparison.Ordinal);
                string document = (next < 0 ? text.Substring(start) : text.Substring(start, next - start)).Trim();
                shots.Add(Encoding.UTF8.GetBytes(document + "\0"));
                start = next;
            }
            return shots;
        }

        static void Accept(TcpListener listener, List<byte[]> shots)
        {
            List<Socket> clients = new List<Socket>();
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    clients.Add(client.Client);
                    Thread serve = new Thread(() => Serve(client, shots));
                    serve.IsBackground = true;
                    serve.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped: the device goes away, and its connections end as a stopped process ends
                // them (each sends its end; the serving thread's read returns 0 and it closes the client).
                foreach (Socket client in clients)
                {
                    try
                    {
                        client.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                    {
                        // That client had closed already.
                    }
                }
            }
        }

        static void Serve(TcpClient client, List<byte[]> shots)
        {
            EndPoint peer = client.Client.RemoteEndPoint;
            Console.WriteLine("radar device: " + peer + " connected");
            try
            {
                NetworkStream stream = client.GetStream();
                for (int i = 0; i < shots.Count; i++)
                {
                    stream.Write(shots[i], 0, shots[i].Length);
                    Console.WriteLine("radar device: sent shot " + (i + 1) + " (" + shots[i].Length + " bytes) to " + peer);
                }
                byte[] buf = new byte[256];
                while (stream.Read(buf, 0, buf.Length) > 0)
                {
                }
            }
            catch (IOException)
            {
                // The client reset the connection.
            }
            client.Close();
            Console.WriteLine("radar device: " + peer + " closed");
        }
    }
}
