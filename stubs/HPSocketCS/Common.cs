// Stand-in for the HPSocket .NET library (HPSocketCS) over System.Net.Sockets.
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace HPSocketCS
{
    public enum HandleResult { Ok, Error }

    public enum SocketOperation { Connect, Receive, Close }

    public enum FetchResult { Ok, LengthTooLong, DataNotFound }

    public enum ServiceState { Starting, Started, Stoped }

    /// <summary>One connection: its socket, the bytes received and not yet fetched, and its receive loop.</summary>
    internal class Conn
    {
        private static long lastId;
        internal readonly Socket Socket;
        internal readonly IntPtr Id = (IntPtr)Interlocked.Increment(ref lastId);
        private byte[] data = new byte[65536];
        private int start, count, shut;

        internal Conn(Socket socket) { Socket = socket; }

        internal int Count { get { lock (this) return count; } }

        internal FetchResult Fetch(IntPtr buffer, int size)
        {
            lock (this)
            {
                if (count < size) return count == 0 ? FetchResult.DataNotFound : FetchResult.LengthTooLong;
                Marshal.Copy(data, start, buffer, size);
                start += size;
                count -= size;
                return FetchResult.Ok;
            }
        }

        internal bool Send(byte[] bytes, int size)
        {
            try { lock (Socket) Socket.Send(bytes, 0, size, SocketFlags.None); return true; }
            catch (Exception) { return false; }
        }

        /// <summary>Closes the socket; true only for the first call, whose caller then raises OnClose.</summary>
        internal bool Shut()
        {
            if (Interlocked.Exchange(ref shut, 1) != 0) return false;
            try { Socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            Socket.Close();
            return true;
        }

        /// <summary>
        /// Appends what arrives and reports how many bytes wait; while a report leads to a fetch and
        /// bytes are left, it reports again, so leftovers wait only when the handler took nothing.
        /// </summary>
        internal void Loop(Func<int, HandleResult> received, Action<Conn, SocketOperation, int> closed)
        {
            byte[] chunk = new byte[65536];
            try
            {
                while (true)
                {
                    int n = Socket.Receive(chunk);
                    if (n == 0) { closed(this, SocketOperation.Close, 0); return; }
                    lock (this)
                    {
                        if (start + count + n > data.Length)
                        {
                            byte[] to = count + n > data.Length ? new byte[Math.Max(data.Length * 2, count + n)] : data;
                            Buffer.BlockCopy(data, start, to, 0, count);
                            data = to;
                            start = 0;
                        }
                        Buffer.BlockCopy(chunk, 0, data, start + count, n);
                        count += n;
                    }
                    for (int before = Count; before > 0 && shut == 0; before = Count)
                    {
                        if (received(before) == HandleResult.Error) { closed(this, SocketOperation.Receive, (int)SocketError.ConnectionAborted); return; }
                        if (Count >= before) break;
                    }
                }
            }
            catch (SocketException e) { closed(this, SocketOperation.Receive, e.ErrorCode); }
            catch (ObjectDisposedException) { closed(this, SocketOperation.Close, 0); }
        }
    }
}
