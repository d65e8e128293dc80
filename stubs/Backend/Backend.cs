// Stand-in for the merchant back end (TCP frame of DataUtils/Parse.cs with protobuf bodies, and the HTTP hosts),
// listening on 127.0.0.1 only; answers from its requests and the state earlier requests stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;

namespace Zallevan.Backend
{
    /// <summary>A request frame as Parse.Req writes it.</summary>
    public class Frame
    {
        public long SequenceId;
        public short Cmd;
        public int Version;
        public int RequestId;
        public byte[] Body;
    }

    /// <summary>One client connection; replies and pushes go out through it.</summary>
    public class Conn
    {
        internal NetworkStream Stream;
        public Dictionary<string, object> Session = new Dictionary<string, object>();
        /// <summary>Applied to every reply body on this connection when set (the collection service's encoding).</summary>
        public Func<short, byte[], byte[]> Encode;

        public void Reply(short cmd, int requestId, byte[] body, int code = 0, long sequenceId = 0)
        {
            if (Encode != null && body != null) body = Encode(cmd, body);
            var b = ByteBuffer.Allocate();
            b.WriteInt(ResponsePacket.HEADER_LENGTH + (body == null ? 0 : body.Length));
            b.WriteLong(sequenceId);
            b.WriteShort(cmd);
            b.WriteInt(code);
            b.WriteInt(requestId);
            if (body != null) b.WriteBytes(body);
            byte[] bytes = b.ToArray();
            lock (this) { try { Stream.Write(bytes, 0, bytes.Length); } catch (IOException) { } catch (ObjectDisposedException) { } }
        }

        /// <summary>Raw body with code 0 (so that a byte[] body never resolves to the generic overload).</summary>
        public void Reply(short cmd, int requestId, byte[] body) { Reply(cmd, requestId, body, 0, 0); }

        public void Reply<T>(short cmd, int requestId, T body, int code = 0) { Reply(cmd, requestId, body as byte[] ?? Serializer<T>.ToBytes(body), code, 0); }

        /// <summary>Error reply: code REQUEST_ERROR with a CommonResult body.</summary>
        public void Error(short cmd, int requestId, int resultCode, string resultMsg)
        {
            Reply(cmd, requestId, new CommonResult { resultCode = resultCode, resultMsg = resultMsg }, ResponseCode.REQUEST_ERROR.responseCode);
        }
    }

    public delegate void TcpHandler(Conn conn, Frame frame);

    /// <summary>Answers an HTTP request (path without the leading slash, query/form values, body) with a body text.</summary>
    public delegate string HttpHandler(HttpListenerRequest request, Dictionary<string, string> values, string body);

    public partial class Backend
    {
        public readonly Dictionary<short, TcpHandler> Tcp = new Dictionary<short, TcpHandler>();
        public readonly Dictionary<string, HttpHandler> Http = new Dictionary<string, HttpHandler>();
        public readonly List<Conn> Conns = new List<Conn>();
        public readonly string[] Args;
        public readonly State State;
        private TcpListener listener;
        private HttpListener http;

        public Backend(string[] args)
        {
            Args = args;
            State = new State(args);
            RegisterVerify();
            RegisterManager();
            RegisterFunds();
            RegisterFinance();
        }

        partial void RegisterVerify();
        partial void RegisterManager();
        partial void RegisterFunds();
        partial void RegisterFinance();

        /// <summary>
        /// args: tcpPort httpPort merchantId userName password, e.g. "59898 18080 1001 admin 123456": listens on
        /// 127.0.0.1 (TCP and HTTP); the merchant (served at 127.0.0.1:tcpPort, tokens and permission key made at start)
        /// has the password as its first-init password and one user userName with it as login password.
        /// </summary>
        public static void Main(string[] args)
        {
            var backend = new Backend(args);
            backend.Start(int.Parse(args[0]), int.Parse(args[1]));
            Console.WriteLine("back-end stand-in on 127.0.0.1: tcp {0}, http {1}; merchant {2}, user {3}", args[0], args[1], args[2], args[3]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int tcpPort, int httpPort)
        {
            listener = new TcpListener(IPAddress.Loopback, tcpPort);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            http.Start();
            new Thread(HttpLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            http.Close();
            lock (Conns) Conns.ForEach(c => c.Stream.Close());
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch { return; }
                var conn = new Conn { Stream = client.GetStream() };
                lock (Conns) Conns.Add(conn);
                new Thread(() => ReadLoop(client, conn)) { IsBackground = true }.Start();
            }
        }

        private static bool ReadFull(Stream s, byte[] buf)
        {
            for (int n = 0, r; n < buf.Length; n += r)
                if ((r = s.Read(buf, n, buf.Length - n)) <= 0) return false;
            return true;
        }

        private void ReadLoop(TcpClient client, Conn conn)
        {
            try
            {
                byte[] lenBytes = new byte[4];
                while (ReadFull(conn.Stream, lenBytes))
                {
                    int length = ByteBuffer.Allocate(lenBytes).ReadInt();
                    byte[] rest = new byte[length - 4];
                    if (!ReadFull(conn.Stream, rest)) break;
                    var b = ByteBuffer.Allocate(rest);
                    var frame = new Frame { SequenceId = b.ReadLong(), Cmd = b.ReadShort(), Version = b.ReadInt() };
                    // terminal type "wins": 4 bytes without a length prefix
                    frame.RequestId = ByteBuffer.Allocate(rest.Skip(18).Take(4).ToArray()).ReadInt();
                    frame.Body = rest.Skip(22).ToArray();
                    TcpHandler handler;
                    if (Tcp.TryGetValue(frame.Cmd, out handler)) handler(conn, frame);
                    else Console.WriteLine("back-end stand-in: no handler for command {0}", frame.Cmd);
                }
            }
            catch (Exception ex) { Console.WriteLine("back-end stand-in: " + ex.Message); }
            finally { lock (Conns) Conns.Remove(conn); client.Close(); }
        }

        private void HttpLoop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = http.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.Trim('/');
            while (path.Contains("//")) path = path.Replace("//", "/");
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var values = new Dictionary<string, string>();
            foreach (string key in ctx.Request.QueryString.AllKeys.Where(k => k != null)) values[key] = ctx.Request.QueryString[key];
            if ((ctx.Request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                foreach (var pair in body.Split('&').Where(p => p.Contains("=")))
                    values[WebUtility.UrlDecode(pair.Substring(0, pair.IndexOf('=')))] = WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1));
            // longest registered path that the request path ends with (hosts carry their own prefixes); else that its
            // parent ends with, for paths ending in an id (core host's <coin>/transaction/<txid>)
            string parent = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : "";
            var key2 = new[] { path, parent }.Select(p => Http.Keys.Where(k => p == k || p.EndsWith("/" + k)).OrderByDescending(k => k.Length).FirstOrDefault()).FirstOrDefault(k => k != null);
            string answer = null;
            try { if (key2 != null) answer = Http[key2](ctx.Request, values, body); }
            catch (Exception ex) { Console.WriteLine("back-end stand-in: " + ex.Message); }
            ctx.Response.StatusCode = answer == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
