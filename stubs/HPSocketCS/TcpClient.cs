// Stand-in for the HPSocket .NET library (HPSocketCS) over System.Net.Sockets.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HPSocketCS
{
    public class TcpClientEvent
    {
        public delegate HandleResult OnPrepareConnectEventHandler(TcpClient sender, IntPtr socket);
        public delegate HandleResult OnConnectEventHandler(TcpClient sender);
        public delegate HandleResult OnSendEventHandler(TcpClient sender, byte[] bytes);
        public delegate HandleResult OnCloseEventHandler(TcpClient sender, SocketOperation enOperation, int errorCode);
    }

    public class TcpPullClientEvent
    {
        public delegate HandleResult OnReceiveEventHandler(TcpPullClient sender, int length);
    }

    /// <summary>Client whose events are raised from one background thread per connection.</summary>
    public abstract class TcpClient
    {
        public event TcpClientEvent.OnPrepareConnectEventHandler OnPrepareConnect;
        public event TcpClientEvent.OnConnectEventHandler OnConnect;
        public event TcpClientEvent.OnSendEventHandler OnSend;
        public event TcpClientEvent.OnCloseEventHandler OnClose;

        private Conn conn;

        public IntPtr ConnectionId { get; private set; }

        public ServiceState State { get; private set; } = ServiceState.Stoped;

        protected abstract HandleResult Received(int length);

        internal Conn Current { get { return conn; } }

        /// <summary>With async the connect runs on the connection's thread and a failure is reported by OnClose(Connect, code).</summary>
        public bool Connect(string address, ushort port, bool async = true)
        {
            Conn c;
            lock (this)
            {
                if (State != ServiceState.Stoped) return false;
                conn = c = new Conn(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
                ConnectionId = c.Id;
                State = ServiceState.Starting;
            }
            if (OnPrepareConnect?.Invoke(this, c.Socket.Handle) == HandleResult.Error)
            {
                Closed(c, SocketOperation.Connect, (int)SocketError.ConnectionAborted);
                return false;
            }
            if (async)
                new Thread(() => { if (Open(c, address, port)) c.Loop(Received, Closed); }) { IsBackground = true }.Start();
            else if (Open(c, address, port))
                new Thread(() => c.Loop(Received, Closed)) { IsBackground = true }.Start();
            else
                return false;
            return true;
        }

        private bool Open(Conn c, string address, ushort port)
        {
            try
            {
                c.Socket.Connect(Dns.GetHostAddresses(address)[0], port);
            }
            catch (SocketException e) { Closed(c, SocketOperation.Connect, e.ErrorCode); return false; }
            catch (ObjectDisposedException) { Closed(c, SocketOperation.Close, 0); return false; }
            lock (this)
            {
                if (conn != c) return false;
                State = ServiceState.Started;
            }
            if (OnConnect?.Invoke(this) != HandleResult.Error) return true;
            Closed(c, SocketOperation.Connect, (int)SocketError.ConnectionAborted);
            return false;
        }

        private void Closed(Conn c, SocketOperation op, int errorCode)
        {
            if (!c.Shut()) return;
            lock (this)
            {
                if (conn != c) return;
                conn = null;
                State = ServiceState.Stoped;
            }
            OnClose?.Invoke(this, op, errorCode);
        }

        /// <summary>Closes the connection and raises OnClose(Close, 0); false when nothing was open.</summary>
        public bool Stop()
        {
            Conn c = conn;
            if (c == null) return false;
            Closed(c, SocketOperation.Close, 0);
            return true;
        }

        /// <summary>
        /// Sends synchronously on the caller's thread and raises OnSend there before returning;
        /// HPSocket's Send only queues the data and raises OnSend later from a worker thread.
        /// </summary>
        public bool Send(byte[] bytes, int size)
        {
            Conn c = conn;
            if (c == null || State != ServiceState.Started || !c.Send(bytes, size)) return false;
            OnSend?.Invoke(this, bytes);
            return true;
        }
    }

    public class TcpPullClient : TcpClient
    {
        public event TcpPullClientEvent.OnReceiveEventHandler OnReceive;

        protected override HandleResult Received(int length)
        {
            return OnReceive?.Invoke(this, length) ?? HandleResult.Ok;
        }

        public FetchResult Fetch(IntPtr pBuffer, int size)
        {
            Conn c = Current;
            return c == null ? FetchResult.DataNotFound : c.Fetch(pBuffer, size);
        }
    }
}
