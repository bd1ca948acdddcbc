/*
 * Fetches the current UTC time from an SNTP server without blocking the game. GetUtcNow reads the
 * host and port from environment variables and starts a background thread. That thread sends one
 * 48-byte request, decodes the reply in Query and queues a closure holding the result. A hidden,
 * persistent instance drains that shared queue in Update under queueLock, so callbacks run on the
 * main thread in the order the threads finished.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace RalmeNex.NTP
{
    /// <summary>
    /// SNTP client. The query runs on a background thread; its result is handed to the callback
    /// from Update, on the main thread.
    /// </summary>
    public class NTPServer : MonoBehaviour
    {
        const string HOST_SETTING = "RALMENEX_NTP_HOST";
        const string PORT_SETTING = "RALMENEX_NTP_PORT";
        /// <summary>
        /// Bounds the wait in Receive; after 2 s the socket throws and the callback gets that error
        /// instead of the thread waiting forever.
        /// </summary>
        const int RECEIVE_TIMEOUT_MS = 2000;

        static readonly object queueLock = new object();
        /// <summary>
        /// Written by worker threads and read by Update; every access goes through queueLock.
        /// </summary>
        static Queue<Action> results = new Queue<Action>();

        static NTPServer sharedInstance;
        static NTPServer SharedInstance
        {
            get
            {
                // Unity's object test also fails for a destroyed object, so a destroyed dispatcher
                // is replaced with a new one.
                if (!sharedInstance)
                {
                    GameObject gameObject = new GameObject();
                    gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                    sharedInstance = gameObject.AddComponent<NTPServer>();
                    gameObject.name = "RalmeNexNTPServer";
                    // Kept across scene loads so the results of queries still running are
                    // delivered.
                    DontDestroyOnLoad(gameObject);
                }
                return sharedInstance;
            }
        }

        /// <summary>
        /// Gives (utc, null), or (DateTime.MinValue, error) when the server does not answer. Must be
        /// called on the main thread.
        /// </summary>
        public static void GetUtcNow(Action<System.DateTime, string> callback)
        {
            // Created here, on the main thread, to deliver the result.
            NTPServer dispatcher = SharedInstance;

            string host = Environment.GetEnvironmentVariable(HOST_SETTING);
            if (string.IsNullOrEmpty(host))
                host = "localhost";
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable(PORT_SETTING), out port))
                port = 123;

            // The closure captures host, port and callback and touches no Unity API, which may
            // only be used on the main thread.
            Thread thread = new Thread(() =>
            {
                System.DateTime dt = System.DateTime.MinValue;
                string error = null;
                try
                {
                    dt = Query(host, port);
                }
                catch (Exception e)
                {
                    // Any failure, from the DNS lookup to a timeout or a short reply, arrives as
                    // this message, with dt left at DateTime.MinValue.
                    error = e.Message;
                }
                lock (queueLock)
                {
                    results.Enqueue(() =>
                    {
                        if (callback != null)
                            callback(dt, error);
                    });
                }
            });
            // A background thread does not keep the process alive at quit.
            thread.IsBackground = true;
            thread.Start();
        }

        static System.DateTime Query(string host, int port)
        {
            IPAddress[] addresses = Dns.GetHostAddresses(host);
            // Used as is when the host has no IPv4 address.
            IPAddress address = addresses[0];
            // Prefer IPv4, as "localhost" may list ::1 first.
            foreach (IPAddress a in addresses)
            {
                if (a.AddressFamily == AddressFamily.InterNetwork)
                {
                    address = a;
                    break;
                }
            }

            byte[] data = new byte[48];
            // LI 0, version 3, mode 3 (client).
            data[0] = 0x1B;

            using (Socket socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.ReceiveTimeout = RECEIVE_TIMEOUT_MS;
                // On UDP, Connect only fixes the peer for Send and Receive; no handshake takes
                // place.
                socket.Connect(new IPEndPoint(address, port));
                socket.Send(data);
                // The reply overwrites the request buffer; fewer than 48 bytes cannot hold the
                // transmit timestamp.
                int received = socket.Receive(data);
                if (received < 48)
                    throw new Exception("NTP answer too short: " + received + " bytes");
            }

            // Transmit timestamp: seconds and fraction since 1900-01-01, big-endian, at byte 40.
            ulong seconds = (ulong)data[40] << 24 | (ulong)data[41] << 16 | (ulong)data[42] << 8 | data[43];
            ulong fraction = (ulong)data[44] << 24 | (ulong)data[45] << 16 | (ulong)data[46] << 8 | data[47];
            if (seconds == 0)
                throw new Exception("NTP answer has no time");

            // The fraction counts units of 2^-32 s: 0x80000000 gives (2^31 × 10^7) >> 32 =
            // 5,000,000 ticks, which is half a second. The product stays below 2^56, so the ulong
            // cannot overflow.
            long ticks = (long)seconds * TimeSpan.TicksPerSecond + (long)((fraction * (ulong)TimeSpan.TicksPerSecond) >> 32);
            return new System.DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(ticks);
        }

        void Update()
        {
            while (true)
            {
                Action result;
                lock (queueLock)
                {
                    if (results.Count == 0)
                        return;
                    result = results.Dequeue();
                }
                // Runs outside the lock so that a slow callback does not hold up workers that are
                // queuing results. The loop drains every queued result in one frame.
                result();
            }
        }
    }
}
