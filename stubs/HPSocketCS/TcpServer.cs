// Stand-in for the HPSocket .NET library (HPSocketCS) over System.Net.Sockets.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HPSocketCS
{
    public class TcpServerEvent
    {
        public delegate HandleResult OnPrepareListenEventHandler(IntPtr soListen);
        public delegate HandleResult OnAcceptEventHandler(IntPtr connId, IntPtr pClient);
        public delegate HandleResult OnSendEventHandler(IntPtr connId, byte[] bytes);
        public delegate HandleResult OnCloseEventHandler(IntPtr connId, SocketOperation enOperation, int errorCode);
        public delegate HandleResult OnShutdownEventHandler();
    }

    public class TcpPullServerEvent
    {
        public delegate HandleResult OnReceiveEventHandler(IntPtr connId, int length);
    }

    /// <summary>Server with one accept thread and one receive thread per connection, which raises that connection's events.</summary>
    public abstract class TcpServer
    {
        public event TcpServerEvent.OnPrepareListenEventHandler OnPrepareListen;
        public event TcpServerEvent.OnAcceptEventHandler OnAccept;
        public event TcpServerEvent.OnSendEventHandler OnSend;
        public event TcpServerEvent.OnCloseEventHandler OnClose;
        public event TcpServerEvent.OnShutdownEventHandler OnShutdown;

        private readonly Dictionary<IntPtr, Conn> conns = new Dictionary<IntPtr, Conn>();
        private Socket listener;

        public string IpAddress { get; set; } = "0.0.0.0";

        public ushort Port { get; set; }

        protected abstract HandleResult Received(IntPtr connId, int length);

        internal Conn Find(IntPtr connId)
        {
            lock (conns)
                return conns.TryGetValue(connId, out Conn c) ? c : null;
        }

        public bool Start()
        {
            Socket l = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            lock (conns)
            {
                if (listener != null) return false;
                try
                {
                    l.Bind(new IPEndPoint(IPAddress.Parse(IpAddress), Port));
                    if (OnPrepareListen?.Invoke(l.Handle) == HandleResult.Error) { l.Close(); return false; }
                    l.Listen(100);
                }
                catch (Exception) { l.Close(); return false; }
                listener = l;
            }
            new Thread(() => AcceptLoop(l)) { IsBackground = true }.Start();
            return true;
        }

        private void AcceptLoop(Socket l)
        {
            while (true)
            {
                Socket s;
                try { s = l.Accept(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                Conn c = new Conn(s);
                lock (conns) conns[c.Id] = c;
                if (OnAccept?.Invoke(c.Id, s.Handle) == HandleResult.Error)
                {
                    lock (conns) conns.Remove(c.Id);
                    c.Shut();
                    continue;
                }
                new Thread(() => c.Loop(n => Received(c.Id, n), Closed)) { IsBackground = true }.Start();
            }
        }

        private void Closed(Conn c, SocketOperation op, int errorCode)
        {
            if (!c.Shut()) return;
            lock (conns) conns.Remove(c.Id);
            OnClose?.Invoke(c.Id, op, errorCode);
        }

        /// <summary>Stops listening, closes every connection (OnClose(Close, 0) each) and raises OnShutdown.</summary>
        public bool Stop()
        {
            Socket l;
            List<Conn> open;
            lock (conns)
            {
                l = listener;
                listener = null;
                open = new List<Conn>(conns.Values);
            }
            if (l == null) return false;
            l.Close();
            foreach (Conn c in open) Closed(c, SocketOperation.Close, 0);
            OnShutdown?.Invoke();
            return true;
        }

        /// <summary>
        /// Destroy here only calls Stop and returns true whatever Stop gave, even when nothing was
        /// started; in HPSocketCS Destroy also releases the native server and listener objects,
        /// after which that instance can no longer be used.
        /// </summary>
        public bool Destroy()
        {
            Stop();
            return true;
        }

        public bool Send(IntPtr connId, byte[] bytes, int size)
        {
            Conn c = Find(connId);
            if (c == null || !c.Send(bytes, size)) return false;
            OnSend?.Invoke(connId, bytes);
            return true;
        }
    }

    public class TcpPullServer : TcpServer
    {
        public event TcpPullServerEvent.OnReceiveEventHandler OnReceive;

        protected override HandleResult Received(IntPtr connId, int length)
        {
            return OnReceive?.Invoke(connId, length) ?? HandleResult.Ok;
        }

        public FetchResult Fetch(IntPtr connId, IntPtr pBuffer, int size)
        {
            Conn c = Find(connId);
            return c == null ? FetchResult.DataNotFound : c.Fetch(pBuffer, size);
        }
    }
}
