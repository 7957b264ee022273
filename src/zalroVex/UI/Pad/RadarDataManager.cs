/*
 * Receives radar shot data over TCP on a background reader thread and hands whole messages to a
 * callback on Unity's main thread. Each connect method closes the previous socket or client,
 * builds an endpoint, starts one background reader and stores the callback. Each reader cuts the
 * incoming stream into messages by NUL terminators, by the "<?xml" marker or by XML root tags. It
 * then leaves them in one of three shared buffers: the string queue list, the StringBuilder sbF or
 * the byte queue listBytes. Update drains each buffer under its lock, at most one message per
 * buffer per frame, and only while the callback's last answer, kept in isIdle, allows it.
 */
using Client.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Fields here are shared between the reader thread started by the chosen connect method and
    /// Unity's main thread; list, sbF and listBytes are the hand-off points, and each is locked on
    /// itself whenever either side touches it.
    /// </summary>
    public class RadarDataManager : MonoSingleton<RadarDataManager>
    {
        /// <summary>
        /// 1 MiB receive buffer reused by every reader loop; each read overwrites it from index 0,
        /// so bytes must be copied out (to memoryStream, listBytes or a string) before the next
        /// read.
        /// </summary>
        private byte[] buf = new byte[1048576];

        /// <summary>
        /// Delivery gate: Update hands over a message only while this is true and then sets it to
        /// the callback's return value, so a callback that returns false stops delivery until
        /// outside code sets it back.
        /// </summary>
        public bool isIdle = true;

        /// <summary>
        /// Queue of finished message strings; readers AddFirst and Update takes Last, so messages
        /// come out oldest first. It is created in Start, and Update checks for null until then.
        /// </summary>
        private LinkedList<string> list;

        /// <summary>
        /// Bytes carried between reads: the part of a message whose end has not yet arrived.
        /// Readers replace it with a fresh stream after each cut.
        /// </summary>
        private MemoryStream memoryStream = new MemoryStream();

        /// <summary>
        /// The current reader thread; clearing this reference does not stop it, since a reader ends
        /// only when its read fails or returns 0, or when isRunning is false.
        /// </summary>
        private Thread startThread;

        private Socket clientScoket;

        private Thread processTextThread;

        private IPEndPoint ipe;

        /// <summary>
        /// Loop condition of the TcpClient readers; the raw Socket readers loop with while(true)
        /// and ignore it.
        /// </summary>
        public bool isRunning;

        private TcpClient tcpClient;

        private NetworkStream networkStream;

        /// <summary>
        /// Callback run on the main thread for each message; its return value becomes isIdle.
        /// </summary>
        public BackMemoryStream backMemoryStream;

        /// <summary>
        /// Set by refreshFloderName when a task starts and cleared by Update once the connection
        /// probe reports a live link.
        /// </summary>
        private bool isRestConnected = true;

        /// <summary>
        /// Result of the last two-second probe in CheckNetConnect: true after a one-byte send
        /// succeeds, false after one throws.
        /// </summary>
        public bool isConnected;

        /// <summary>
        /// Index of the first '\0' in the latest sbF snapshot, or -1 when it holds no complete
        /// message.
        /// </summary>
        public int NulPos;

        private Socket tempSocket;

        /// <summary>
        /// One-byte probe payload sent by CheckNetConnect.
        /// </summary>
        private byte[] tempbyte = new byte[1];

        public bool isProcessing = true;

        private int type;

        /// <summary>
        /// Counts receive calls; it is only incremented, as are processedCount (segments passed to
        /// a parser) and deliveredCount (list messages delivered).
        /// </summary>
        private int receiveCount;

        private int processedCount;

        private int deliveredCount;

        /// <summary>
        /// Text from startSocket_FlightScope_TcpClinetNew, holding '\0'-terminated messages; Update
        /// cuts them off the front.
        /// </summary>
        private StringBuilder sbF = new StringBuilder();

        /// <summary>
        /// Raw bytes from the byte-stream reader in arrival order; Update cuts one message at the
        /// first 0 byte.
        /// </summary>
        private LinkedList<byte> listBytes = new LinkedList<byte>();

        private StringBuilder sbTemp = new StringBuilder();

        private List<int> listStr = new List<int>();

        /// <summary>
        /// Path of the current raw-data log, set by refreshFloderName; empty until a start method
        /// that calls it has run.
        /// </summary>
        public string strpath = string.Empty;

        /// <summary>
        /// Partly assembled XML document kept across reads by processStr and processStr_TrackMan;
        /// start methods and OnDestroy clear it.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Takes one message and returns whether the manager may deliver the next one.
        /// </summary>
        public delegate bool BackMemoryStream(string stream);

        // Use this for initialization
        private void Start()
        {
            this.list = new LinkedList<string>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Takes list.Last, the oldest entry, and removes it only after the callback returns,
            // all under the lock, so a reader's AddFirst cannot run in between.
            if (this.list != null && this.list.Count > 0 && this.isIdle)
            {
                // isIdle is cleared before the call, so the later blocks in this frame skip unless
                // the callback returns true.
                this.isIdle = false;
                lock (this.list)
                {
                    if (this.backMemoryStream != null)
                    {
                        this.isIdle = this.backMemoryStream(this.list.Last.Value);
                        this.deliveredCount++;

                        try
                        {
                            this.list.RemoveLast();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

            // Once the probe has seen a live link, the flag set by refreshFloderName is spent.
            if (this.isConnected && this.isRestConnected)
            {
                this.isRestConnected = false;
            }

            // The snapshot is taken under the lock and searched outside it. Example: "ab\0cd"
            // gives NulPos 2, delivers "ab" and removes 3 chars, leaving "cd" for a later frame.
            if (this.isIdle && this.sbF != null && this.sbF.Length > 0)
            {
                string aa;
                lock (this.sbF)
                {
                    aa = this.sbF.ToString();
                }
                this.NulPos = aa.IndexOf('\0');
                if (this.NulPos != -1)
                {
                    string v = aa.Substring(0, this.NulPos);
                    // An empty segment (a leading '\0') is not delivered; only its terminator is
                    // removed, as the byte queue below drops it.
                    if (v.Length > 0)
                    {
                        try
                        {
                            // The segment is removed only after the callback returns. If the
                            // callback throws, the catch skips the Remove, isIdle keeps its value,
                            // and the same segment is tried again next frame.
                            this.isIdle = this.backMemoryStream(v);
                            lock (this.sbF)
                            {
                                this.sbF.Remove(0, this.NulPos + 1);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    else
                    {
                        lock (this.sbF)
                        {
                            // The leading '\0' is dropped alone, so the next segment can be found
                            // on a later frame.
                            this.sbF.Remove(0, 1);
                        }
                    }
                }
            }

            // Decoding waits until a whole message has been gathered, so UTF-8 characters split
            // across two reads are rebuilt correctly.
            if (this.isIdle)
            {
                string str = string.Empty;
                lock (this.listBytes)
                {
                    // The Contains check guarantees a terminator, so the loop at the RemoveFirst
                    // calls below stops there and First is never null.
                    if (this.listBytes != null && this.listBytes.Count > 0 && this.listBytes.Contains((byte)0))
                    {
                        // Bytes before the terminator are copied into this 1 MiB array; index
                        // counts them.
                        byte[] bytes = new byte[1048576];
                        int index = 0;

                        foreach (var item in this.listBytes)
                        {
                            if (item != (byte)0)
                            {
                                bytes[index++] = item;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Drops the copied bytes and then the terminator. Example: queue 41 42 00
                        // 43 yields "AB" (index 2) and leaves 43 queued.
                        while (this.listBytes.First.Value != (byte)0)
                        {
                            this.listBytes.RemoveFirst();
                        }

                        this.listBytes.RemoveFirst();
                        str = System.Text.Encoding.UTF8.GetString(bytes, 0, index);
                    }
                }

                // An empty result means no terminator was queued or the message was empty; in the
                // second case the 0 byte was still removed.
                if (str.Length > 0)
                {
                    this.isIdle = this.backMemoryStream(str);
                }
            }
        }

        private void CheckConnect()
        {
            // Cancelling first keeps repeated starts from stacking probes; the probe first runs
            // after 1 s and then every 2 s, invoked by method name.
            this.CancelInvoke("CheckNetConnect");
            this.InvokeRepeating("CheckNetConnect", 1, 2);
        }

        /// <summary>
        /// Probes the link by sending one byte on the TcpClient's socket. It does nothing while
        /// tcpClient is null. A send that throws, including one made before the reader's Connect
        /// has finished, sets isConnected false and stops the probe until the next CheckConnect.
        /// </summary>
        private void CheckNetConnect()
        {
            try
            {
                if (this.tcpClient != null)
                {
                    this.tempSocket = this.tcpClient.Client;
                    this.tempSocket.Send(this.tempbyte);
                    this.isConnected = true;
                }
            }
            catch (Exception ex)
            {
                this.isConnected = false;
                this.CancelInvoke("CheckNetConnect");
            }
        }

        /// <summary>
        /// TrackMan entry point: clears the partial document, opens a new log file name and sets
        /// isRunning before the reader starts, since the TcpClient reader loops only while it is
        /// true.
        /// </summary>
        public void StartTask_TrackMan(string ip, int port, BackMemoryStream callBack)
        {
            this.sb.Remove(0, this.sb.Length);
            this.refreshFloderName();
            this.isRunning = true;
            this.TrackMam_tcpClient(ip, port, callBack);
        }

        /// <summary>
        /// FlightScope entry point doing the same set-up; the connection is read by the byte-stream
        /// reader, whose messages Update cuts at 0 bytes.
        /// </summary>
        public void StartTask_FilghtScope(string ip, int port, BackMemoryStream callBack)
        {
            this.refreshFloderName();
            this.sb.Remove(0, this.sb.Length);
            this.isRunning = true;
            this.FlightScope_TcpClientNew(ip, port, callBack);
        }

        /// <summary>
        /// Closing the old socket and client makes a reader blocked in its read fail and end, so at
        /// most one reader feeds the buffers. Because of the resets above, the check at the new
        /// TcpClient always passes.
        /// </summary>
        public void FlightScope_TcpClientNew(string ip, int port, BackMemoryStream callBack)
        {
            if (this.clientScoket != null)
            {
                this.clientScoket.Close();
                this.clientScoket = null;
            }

            if (this.tcpClient != null)
            {
                this.tcpClient.Close();
                this.tcpClient = null;
            }

            if (this.startThread != null)
            {
                this.startThread = null;
            }

            if (this.tcpClient == null && this.startThread == null)
            {
                this.tcpClient = new TcpClient();
                this.ipe = new IPEndPoint(IPAddress.Parse(ip), port);
                this.startThread = new Thread(this.startSocket_FlightScope_TcpClinetNew_ByteStream);
                this.startThread.IsBackground = true;
                this.startThread.Start();
                this.CheckConnect();
                // The callback is stored after the thread starts; the reader only fills listBytes,
                // and the callback is read only by Update on the main thread.
                this.backMemoryStream = callBack;
            }
        }

        /// <summary>
        /// Reads and decodes each chunk as UTF-8 on its own and appends the text to sbF, where
        /// Update cuts messages at '\0'.
        /// </summary>
        public void startSocket_FlightScope_TcpClinetNew()
        {
            if (this.tcpClient != null)
            {
                try
                {
                    this.tcpClient.Connect(this.ipe);
                    // Linger disabled with 0 seconds, so Close returns at once without waiting for
                    // unsent data.
                    this.tcpClient.LingerState = new LingerOption(false, 0);
                    this.networkStream = this.tcpClient.GetStream();
                    if (this.tcpClient.Connected)
                    {
                        while (this.isRunning)
                        {
                            int readCount;
                            readCount = this.networkStream.Read(this.buf, 0, this.buf.Length);
                            // A read of 0 means the peer closed: the reader ends.
                            if (readCount <= 0)
                            {
                                break;
                            }

                            this.memoryStream.Write(this.buf, 0, readCount);
                            var str = System.Text.Encoding.UTF8.GetString(this.memoryStream.ToArray());
                            this.LogSave(str);
                            lock (this.sbF)
                            {
                                this.sbF.Append(str);
                            }
                            this.memoryStream.Dispose();
                            this.memoryStream = new MemoryStream();
                        }
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Connect Failed" + ex);
                }
            }
        }

        /// <summary>
        /// Copies raw bytes into listBytes under its lock and leaves all splitting and decoding to
        /// Update; it sleeps 10 ms between reads.
        /// </summary>
        public void startSocket_FlightScope_TcpClinetNew_ByteStream()
        {
            if (this.tcpClient != null)
            {
                try
                {
                    this.tcpClient.Connect(this.ipe);
                    this.tcpClient.LingerState = new LingerOption(false, 0);
                    this.networkStream = this.tcpClient.GetStream();
                    if (this.tcpClient.Connected)
                    {
                        while (this.isRunning)
                        {
                            int readCount;
                            readCount = this.networkStream.Read(this.buf, 0, this.buf.Length);
                            // Runs before the zero-length check, so the read that ends the loop
                            // logs an empty entry.
                            this.LogSave(System.Text.Encoding.UTF8.GetString(this.buf, 0, readCount));
                            if (readCount <= 0)
                            {
                                break;
                            }

                            this.LogSave(System.Text.Encoding.UTF8.GetString(this.buf, 0, readCount));

                            lock (this.listBytes)
                            {
                                for (int i = 0; i < readCount; i++)
                                {
                                    this.listBytes.AddLast(this.buf[i]);
                                }
                            }

                            Thread.Sleep(10);
                        }
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Connect Failed" + ex);
                }
            }
        }

        /// <summary>
        /// Raw Socket variant for FlightScope, read by startSocket_FlightScpe. It neither starts
        /// the probe, which only checks tcpClient, nor sets isRunning, which that reader does not
        /// use.
        /// </summary>
        public void StartTask_FilghtScope_Scocekt(string ip, int port, BackMemoryStream callBack)
        {
            if (this.startThread != null)
            {
                this.startThread = null;
            }

            if (this.clientScoket != null)
            {
                this.clientScoket.Close();
                this.clientScoket = null;
            }

            if (this.tcpClient != null)
            {
                this.tcpClient.Close();
                this.tcpClient = null;
            }

            if (this.clientScoket == null && this.startThread == null)
            {
                this.clientScoket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.ipe = new IPEndPoint(IPAddress.Parse(ip), port);
                this.startThread = new Thread(this.startSocket_FlightScpe);
                this.startThread.IsBackground = true;
                this.startThread.Start();
                this.backMemoryStream = callBack;
            }
        }

        /// <summary>
        /// TcpClient variant whose reader splits messages on the "&lt;?xml" marker. It does not set
        /// isRunning, so that reader loops only if a start method or outside code has already set
        /// it true.
        /// </summary>
        public void FlightScope_TcpClient(string ip, int port, BackMemoryStream callBack)
        {
            if (this.startThread != null)
            {
                this.startThread = null;
            }

            if (this.clientScoket != null)
            {
                this.clientScoket.Close();
                this.clientScoket = null;
            }

            if (this.tcpClient != null)
            {
                this.tcpClient.Close();
                this.tcpClient = null;
            }

            if (this.tcpClient == null && this.startThread == null)
            {
                this.tcpClient = new TcpClient();
                this.ipe = new IPEndPoint(IPAddress.Parse(ip), port);
                this.startThread = new Thread(this.startSocket_FlightScope_TcpClinet);
                this.startThread.IsBackground = true;
                this.startThread.Start();
                this.backMemoryStream = callBack;
            }
        }

        /// <summary>
        /// Appends each read to the carried bytes and splits the text on "&lt;?xml". Every piece
        /// but the last is followed by a later marker and is queued as complete; the last is kept
        /// with the marker put back. Example: "&lt;?xml A&lt;?xml B&lt;?xml C" queues "&lt;?xml A"
        /// and "&lt;?xml B" and keeps "&lt;?xml C".
        /// </summary>
        public void startSocket_FlightScope_TcpClinet()
        {
            if (this.tcpClient != null)
            {
                try
                {
                    this.tcpClient.Connect(this.ipe);
                    this.tcpClient.LingerState = new LingerOption(false, 0);
                    this.networkStream = this.tcpClient.GetStream();
                    if (this.tcpClient.Connected)
                    {
                        while (this.isRunning)
                        {
                            int readCount;
                            readCount = this.networkStream.Read(this.buf, 0, this.buf.Length);
                            // This local stream only serves the log entry; the carried bytes live
                            // in the field of the same name.
                            MemoryStream memoryStream = new MemoryStream();
                            memoryStream.Write(this.buf, 0, readCount);
                            this.LogSave(System.Text.Encoding.UTF8.GetString(memoryStream.ToArray()));

                            memoryStream = new MemoryStream();
                            if (readCount <= 0)
                            {
                                break;
                            }

                            this.memoryStream.Write(this.buf, 0, readCount);
                            var str = System.Text.Encoding.UTF8.GetString(this.memoryStream.ToArray());

                            string value1 = "<?xml";

                            var arrayList = str.Split(new[] { value1 }, StringSplitOptions.RemoveEmptyEntries);

                            if (arrayList.Length > 0)
                            {
                                // Text before the first marker is dropped unless the text starts
                                // with the marker. With a single piece, that piece is the last one
                                // and is carried over instead.
                                if (str.StartsWith(value1) && arrayList.Length != 1)
                                {
                                    lock (this.list)
                                    {
                                        this.list.AddFirst(value1 + arrayList[0]);
                                    }
                                }

                                // Every piece between the first and the last is queued. Example: 4
                                // pieces queue index 1 and 2 (plus index 0 when the text starts
                                // with the marker).
                                for (int j = 1; j < arrayList.Length - 1; j++)
                                {
                                    lock (this.list)
                                    {
                                        this.list.AddFirst(value1 + arrayList[j]);
                                    }
                                }
                            }
                            // The carry-over is rebuilt from the decoded last piece, so it holds
                            // re-encoded text rather than the raw bytes.
                            this.memoryStream = new MemoryStream();
                            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value1 + arrayList[arrayList.Length - 1]);
                            this.memoryStream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Connect Failed" + ex);
                }
            }
        }

        /// <summary>
        /// Raw Socket reader for FlightScope: each receive is decoded with Encoding.Default, unlike
        /// the UTF-8 used by the other readers, and passed whole to processStr. The loop ends only
        /// on a 0-byte read or an exception, for example after the socket is closed.
        /// </summary>
        private void startSocket_FlightScpe()
        {
            if (this.clientScoket != null)
            {
                try
                {
                    this.clientScoket.Connect(this.ipe);
                    UnityEngine.Debug.Log("connect Success");
                    if (this.clientScoket.Connected)
                    {
                        while (true)
                        {
                            int count = this.clientScoket.Receive(this.buf);
                            this.receiveCount++;
                            if (count > 0)
                            {
                                string str = System.Text.Encoding.Default.GetString(this.buf, 0, count);
                                this.LogSave(str);
                                str = this.processStr(str);

                                if (str != string.Empty)
                                {
                                    lock (this.list)
                                    {
                                        this.list.AddFirst(str);
                                    }
                                }
                            }
                            else
                            {
                                // A read of 0 means the peer closed: the reader ends.
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Connect Failed" + ex);
                }
            }
        }

        /// <summary>
        /// Returns text that already parses as XML unchanged. Otherwise it rebuilds one StrokeData
        /// document from at most two chunks in sb. A start tag with no end tag restarts sb from the
        /// start tag and returns empty. An end tag with no start tag, when sb holds a start,
        /// appends the trimmed chunk and returns the whole. A chunk with both is cut from start tag
        /// to the end of "&lt;/StrokeData&gt;" (13 chars). Example: start at 4 and end at 50 give
        /// length 59.
        /// </summary>
        private string processStr_TrackMan(string str)
        {
            string temp = string.Empty;
            string strFirst = "<StrokeData xmlns:xsd";
            string strEnd = "</StrokeData>";

            XmlDocument xml = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(str);
                // A successful LoadXml always has a root element with a non-empty name, so any
                // well-formed input returns here and sb is left as it was.
                if (xml.DocumentElement.Name != string.Empty)
                {
                    return str;
                }
            }
            catch (Exception ex)
            {
                if (str.Contains(strFirst) && !str.Contains(strEnd))
                {
                    this.sb.Remove(0, this.sb.Length);
                    str = str.Substring(str.IndexOf(strFirst), str.Length - str.IndexOf(strFirst));
                    str = str.Trim();
                    this.sb.Append(str);
                }
                else if (!str.Contains(strFirst) && str.Contains(strEnd))
                {
                    if (this.sb.Length != 0)
                    {
                        string aaaa = str.Substring(0, str.IndexOf(strEnd) + strEnd.Length);
                        str = str.Trim();
                        this.sb.Append(str);
                        temp = this.sb.ToString();
                        this.sb.Remove(0, this.sb.Length);
                        return temp;
                    }
                }
                else if (str.Contains(strFirst) && str.Contains(strEnd))
                {
                    this.sb.Remove(0, this.sb.Length);
                    str = str.Substring(str.IndexOf(strFirst), str.IndexOf(strEnd) + strEnd.Length - str.IndexOf(strFirst));
                    this.sb.Append(str);
                    temp = this.sb.ToString();
                    this.sb.Remove(0, this.sb.Length);
                    return temp;
                }
            }

            return temp;
        }

        /// <summary>
        /// Only tcpClient is closed here; a socket opened by the raw Socket variants is left open.
        /// </summary>
        private void TrackMam_tcpClient(string ip, int port, BackMemoryStream callBack)
        {
            if (this.startThread != null)
            {
                this.startThread = null;
            }

            if (this.tcpClient != null)
            {
                this.tcpClient.Close();
                this.tcpClient = null;
            }

            this.sb.Remove(0, this.sb.Length);

            if (this.tcpClient == null && this.startThread == null)
            {
                this.tcpClient = new TcpClient();
                this.ipe = new IPEndPoint(IPAddress.Parse(ip), port);
                this.startThread = new Thread(this.startSocket_TrackMan_TcpClinet);
                this.startThread.IsBackground = true;
                this.startThread.Start();
                this.CheckConnect();
                this.backMemoryStream = callBack;
            }
        }

        /// <summary>
        /// Splits the stream into messages at 0 bytes before decoding. In UTF-8 a 0 byte never
        /// occurs inside a multi-byte character, so every cut lies on a character boundary.
        /// Example: carry "AB", read "C\0DE" gives "ABC" to processStr_TrackMan and carries "DE"
        /// into the next read.
        /// </summary>
        private void startSocket_TrackMan_TcpClinet()
        {
            if (this.tcpClient != null)
            {
                try
                {
                    this.tcpClient.Connect(this.ipe);
                    UnityEngine.Debug.Log("trackMan--tcpClient_Way-success");
                    this.tcpClient.LingerState = new LingerOption(false, 0);
                    this.networkStream = this.tcpClient.GetStream();
                    if (this.tcpClient.Connected)
                    {
                        while (this.isRunning)
                        {
                            int readCount;
                            readCount = this.networkStream.Read(this.buf, 0, this.buf.Length);
                            MemoryStream memoryStream = new MemoryStream();
                            memoryStream.Write(this.buf, 0, readCount);
                            this.LogSave(System.Text.Encoding.UTF8.GetString(memoryStream.ToArray()));

                            memoryStream = new MemoryStream();

                            // A read of 0 means the peer closed: the reader ends.
                            if (readCount <= 0)
                            {
                                break;
                            }

                            this.receiveCount++;
                            int start = 0;
                            for (int i = 0; i < readCount; i++)
                            {
                                if (this.buf[i] == 0)
                                {
                                    this.memoryStream.Write(this.buf, start, i - start);
                                    string info = System.Text.Encoding.UTF8.GetString(this.memoryStream.ToArray());
                                    info = this.processStr_TrackMan(info);
                                    this.processedCount++;
                                    // Only a finished document is queued, under the lock Update
                                    // takes.
                                    if (info != string.Empty)
                                    {
                                        lock (this.list)
                                        {
                                            this.list.AddFirst(info);
                                        }
                                    }
                                    this.memoryStream = new MemoryStream();

                                    start = i + 1;
                                }
                            }

                            // Bytes after the last terminator in this read start the carry for the
                            // next one.
                            this.memoryStream.Write(this.buf, start, readCount - start);
                        }
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Connect Failed" + ex);
                }
            }
        }

        /// <summary>
        /// Raw Socket variant for TrackMan: it closes both kinds of connection and starts
        /// startSocket_TrackMan with no probe.
        /// </summary>
        private void TrackMan_Socket(string ip, int port, BackMemoryStream callBack)
        {
            if (this.startThread != null)
            {
                this.startThread = null;
            }

            if (this.clientScoket != null)
            {
                this.clientScoket.Close();
                this.clientScoket = null;
            }

            if (this.tcpClient != null)
            {
                this.tcpClient.Close();
                this.tcpClient = null;
            }

            if (this.clientScoket == null && this.startThread == null)
            {
                this.clientScoket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.ipe = new IPEndPoint(IPAddress.Parse(ip), port);
                this.startThread = new Thread(this.startSocket_TrackMan);
                this.startThread.IsBackground = true;
                this.startThread.Start();
                this.backMemoryStream = callBack;
            }
        }

        /// <summary>
        /// Passes each receive, decoded as UTF-8, straight to processStr_TrackMan with no 0-byte
        /// splitting, so message bounds depend only on the XML tags.
        /// </summary>
        private void startSocket_TrackMan()
        {
            if (this.clientScoket != null)
            {
                try
                {
                    this.clientScoket.Connect(this.ipe);
                    UnityEngine.Debug.Log("connect Success");
                    if (this.clientScoket.Connected)
                    {
                        while (true)
                        {
                            int count = this.clientScoket.Receive(this.buf);
                            this.receiveCount++;
                            if (count > 0)
                            {
                                string str = System.Text.Encoding.UTF8.GetString(this.buf, 0, count);
                                this.LogSave(str);
                                str = this.processStr_TrackMan(str);
                                this.processedCount++;
                                if (str != string.Empty)
                                {
                                    lock (this.list)
                                    {
                                        this.list.AddFirst(str);
                                    }
                                }
                            }
                            else
                            {
                                // A read of 0 means the peer closed: the reader ends.
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Connect Failed" + ex);
                }
            }
        }

        /// <summary>
        /// Clears the flags before closing, so readers that check isRunning stop at the next loop
        /// check, and a reader blocked in a read ends when its client is closed.
        /// </summary>
        private void OnDestroy()
        {
            this.isConnected = false;
            this.isRunning = false;
            if (this.startThread != null)
            {
                this.startThread = null;
            }

            if (this.clientScoket != null)
            {
                this.clientScoket.Close();
                this.clientScoket = null;
            }

            if (this.tcpClient != null)
            {
                this.tcpClient.Close();
                this.tcpClient = null;
            }

            // A half-built document from this connection cannot be joined to the tail of the next
            // one.
            this.sb.Remove(0, this.sb.Length);
        }

        /// <summary>
        /// Calls OnDestroy as a plain method, so the component stays alive and a later start method
        /// can reconnect. list, sbF and listBytes are not cleared, so messages already queued are
        /// still delivered by Update.
        /// </summary>
        public void EndTask()
        {
            this.OnDestroy();
            this.isRunning = false;
        }

        public void refreshFloderName()
        {
            // Timestamp to the second, so two starts within the same second append to the same
            // file.
            strpath = Application.dataPath + "/" + "Data_log_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt";
            this.isRestConnected = true; //避免开始就重连初始化的时候
        }

        /// <summary>
        /// Writes only while Base.It.ConfigData.isLogRawRadarData is true. k == 0 appends to
        /// strpath, k == 1 appends to a fixed file, and any other k writes nothing. Each call opens
        /// and closes the file and runs on a reader thread.
        /// </summary>
        private void LogSave(string str, int k = 0)
        {
            if (Base.It.ConfigData.isLogRawRadarData)
            {
                if (k == 0)
                {
                    StreamWriter sw = new StreamWriter(this.strpath, true);
                    sw.Write("\r\n" + "--------------------------" + DateTime.Now.ToString() + "-------------------------" + "\r\n");
                    sw.Write(str);
                    sw.Write("\r\n" + "---------------------------------------------------" + "\r\n");
                    sw.Close();
                }
                else if (k == 1)
                {
                    StreamWriter sw = new StreamWriter("D:\\14" + ".txt", true);
                    sw.Write("\r\n" + "--------------------------" + DateTime.Now.ToString() + "-------------------------" + "\r\n");
                    sw.Write(str);
                    sw.Write("\r\n" + "---------------------------------------------------" + "\r\n");
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Returns text that already parses as XML unchanged. Otherwise it joins a
        /// FlightScopeResult document split over two reads. A chunk starting with the exact
        /// declaration and root start, without the closing tag, is stored only when sb is empty, so
        /// an earlier partial wins. A chunk with the closing tag and without that start is appended
        /// and the joined text is returned. Any other chunk returns empty and is not kept.
        /// </summary>
        private string processStr(string str)
        {
            string temp = string.Empty;
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;

            try
            {
                xml.LoadXml(str);
                if (xml.DocumentElement.Name != string.Empty)
                {
                    return str;
                }
            }
            catch (Exception ex)
            {
                if (str.StartsWith("<?xml version=\"1.0\"?>\r\n<FlightScopeResult ") && !str.Contains("</FlightScopeResult>"))
                {
                    if (this.sb.Length == 0)
                    {
                        this.sb.Append(str);
                    }
                }
                else if (!str.StartsWith("<?xml version=\"1.0\"?>\r\n<FlightScopeResult ") && str.Contains("</FlightScopeResult>"))
                {
                    if (this.sb.Length != 0)
                    {
                        this.sb.Append(str);
                        temp = this.sb.ToString();
                        this.sb.Remove(0, this.sb.Length);
                    }
                }
            }

            return temp;
        }
    }
}
