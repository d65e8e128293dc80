/*
 * Runs a TCP pull server that reads framed packets and answers two commands with JSON replies.
 * Each packet is a fixed-length header followed by a body whose size comes from the total length
 * in that header. Per-connection parse state lives in two dictionaries keyed by connection id.
 * Entries are created on accept, removed on close, and guarded by a lock on pkgInfos. OnReceive
 * alternates between fetching headers and bodies and hands each complete body to BaseParseCall,
 * which dispatches on the header's command and replies through Send.
 */
using HPSocketCS;
using Newtonsoft.Json;	
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.TcpEntity;

namespace Zallevan.Finance.BaseCores.Services
{
    public enum AppState
    {
        Starting,
        Started,
        Stoping,
        Stoped,
        Error,
    };
    public class AutoFinanceTcpServer
    {
        /// <summary>
        /// Header parsed for each connection while its body is still awaited, so a body arriving in
        /// a later OnReceive call can be matched to it; shares the pkgInfos lock.
        /// </summary>
        private readonly Dictionary<IntPtr, ResponsePacket> rsps = new Dictionary<IntPtr, ResponsePacket>();
        private AppState appState = AppState.Stoped;
        private TcpPullServer server = new TcpPullServer();
        private string ip = "127.0.0.1";
        internal ushort port = 10086;

        /// <summary>
        /// Per-connection parse state: whether the next segment is a header and how many bytes it
        /// needs.
        /// </summary>
        private readonly Dictionary<IntPtr, PkgInfo> pkgInfos = new Dictionary<IntPtr, PkgInfo>();
        public AutoFinanceTcpServer() 
        {
            server.OnPrepareListen += OnPrepareListen;
            server.OnAccept += OnAccept;
            server.OnSend += OnSend;
            server.OnReceive += OnReceive;
            server.OnClose += OnClose;
            server.OnShutdown += OnShutdown;

            SetAppState(AppState.Stoped);
        }
        /// <summary>
        /// Stores the port and listens on the stored default address; returns the same result as
        /// the two-argument overload.
        /// </summary>
        public bool Start(ushort port)
        {
            this.port = port;
            return Start(ip, this.port);
        }
        /// <summary>
        /// Returns true only when server.Start succeeds. A false start leaves the state Stoped, and
        /// an exception sets Error and returns false.
        /// </summary>
        public bool Start(string ip, ushort port)
        {
            bool started = false;
            try
            {
                SetAppState(AppState.Starting);
                server.IpAddress = ip;
                server.Port = port;

                if (server.Start())
                {
                    SetAppState(AppState.Started);

                    //api通信端口
                    #region 启动Api通试端口
                    started = true;
                    #endregion
                }
                else
                {
                    SetAppState(AppState.Stoped);
                }
            }
            catch (Exception ex)
            {
                SetAppState(AppState.Error);
            }
            return started;
        }
        //停止Api通信服务端口
        private void Stop()
        {
            SetAppState(AppState.Stoping);
            // If server.Stop returns false, the state stays Stoping.
            if (server.Stop())
            { 
                SetAppState(AppState.Stoped);
            }
        }
        #region --[TcpServer.Event]--

        private HandleResult OnPrepareListen(IntPtr soListen)
        {
            return HandleResult.Ok;
        }

        private HandleResult OnAccept(IntPtr connId, IntPtr pClient)
        {
            // Fresh parse state for the connection; an entry already under the same id is
            // overwritten.
            lock (pkgInfos) pkgInfos[connId] = new PkgInfo();
            return HandleResult.Ok;
        }

        private HandleResult OnSend(IntPtr connId, byte[] bytes)
        {
            return HandleResult.Ok;
        }
        /// <summary>
        /// Serializes the message to JSON, encodes it as UTF-8 and frames it with the command and
        /// request id. An empty JSON string sends nothing and counts as success, and any exception
        /// returns false.
        /// </summary>
        private bool Send<T>(IntPtr connId, short nettyCommand, T message, int requestId)
        {
            try
            {
                string msg = JsonConvert.SerializeObject(message);
                if (msg.Length == 0)
                {
                    //当为空时，不发送空包
                    return true;
                }
                byte[] body = Encoding.UTF8.GetBytes(msg);
                byte[] data = AutoFinanceParse.Req(nettyCommand, 1L, requestId, body, 200);
                
                return server.Send(connId, data, data.Length);
            }
            catch (Exception ex)
            {
                
            }
            return false;
        }
        private HandleResult OnReceive(IntPtr connId, int length)
        {
            PkgInfo pkgInfo;
            ResponsePacket rsp;
            // TryGetValue leaves rsp null when no header is pending for this connection.
            lock (pkgInfos) { pkgInfo = pkgInfos[connId]; rsps.TryGetValue(connId, out rsp); }
            int required = pkgInfo.Length;
            int remained = length;

            // Only whole segments are consumed, and fewer bytes than required stay buffered until
            // a later OnReceive. For example, with a 16-byte header, 40 available bytes and a
            // header announcing a total of 36, the header is fetched (24 left), then the 20-byte
            // body (4 left, which wait).
            while (remained >= required)
            {
                IntPtr pData = IntPtr.Zero;
                try
                {
                    // Subtracted before fetching so the loop condition reflects what will remain
                    // after this segment.
                    remained -= required;

                    // Unmanaged buffer for this segment; the finally block frees it on every path,
                    // including the early returns.
                    pData = Marshal.AllocHGlobal(required);

                    if (server.Fetch(connId, pData, required) == FetchResult.Ok)
                    {
                        if (pkgInfo.IsHeader)
                        {
                            byte[] pack_head_bytes = new byte[required];
                            Marshal.Copy(pData, pack_head_bytes, 0, required);
                            rsp = AutoFinanceParse.Rsp(pack_head_bytes);
                            lock (pkgInfos) rsps[connId] = rsp;
                            // An unparsable header, or one announcing a total shorter than a
                            // header, resets the state to expect a header and returns Error to the
                            // socket library.
                            if (rsp == null || rsp.pack.Length < ResponsePacket.HEADER_LENGTH)
                            {
                                rsp = null;
                                pkgInfo.IsHeader = true;
                                pkgInfo.Length = ResponsePacket.HEADER_LENGTH;
                                return HandleResult.Error;
                            }
                            // Body size is the announced total minus the header length.
                            required = rsp.pack.Length - ResponsePacket.HEADER_LENGTH;
                        }
                        else
                        {
                            byte[] pack_body_bytes = new byte[required];
                            Marshal.Copy(pData, pack_body_bytes, 0, required);
                            // rsp is the header from the previous segment, possibly fetched in an
                            // earlier OnReceive call.
                            BaseParseCall(connId, pack_body_bytes, rsp);
                            required = ResponsePacket.HEADER_LENGTH;
                            rsp = null;
                        }
                        // Flips between header and body and records the size of the next expected
                        // segment.
                        pkgInfo.IsHeader = !pkgInfo.IsHeader;
                        pkgInfo.Length = required;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception resets the parse state to expect a header.
                    rsp = null;
                    pkgInfo.IsHeader = true;
                    pkgInfo.Length = ResponsePacket.HEADER_LENGTH;
                    return HandleResult.Error;

                }
                finally
                {
                    if (pData != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(pData);
                        pData = IntPtr.Zero;
                    }

                }
            }
            return HandleResult.Ok;
        }

        /// <summary>
        /// Decodes the body as UTF-8 JSON and switches on the header's command. Replies reuse that
        /// command and the request id so the client can match them. Commands other than 30001 and
        /// 30002 get no reply.
        /// </summary>
        private void BaseParseCall(IntPtr connId, byte[] bytes, ResponsePacket response)
        {
            try
            {

                string result = Encoding.UTF8.GetString(bytes);
                short cmd = response.pack.Cmd;
                switch (cmd)
                {
                    case 30001:
                        List<FinanceBaseEx> financeBaseExs = JsonConvert.DeserializeObject<List<FinanceBaseEx>>(result);
                        // A null deserialization result throws here and ends up in the 500 reply.
                        if (financeBaseExs.Count >0)
                        {
                            financeBaseExs.ForEach(p =>
                            {
                                // Each received item goes to InitFinanceData, and the reply then
                                // carries the service's full current list, not just the items
                                // sent.
                                AutoFinanceGlobals.AutoFinanceService.InitFinanceData(p);
                            });
                        }
                        CommonResultRespone<List<FinanceBaseEx>> setRulesResponse = new CommonResultRespone<List<FinanceBaseEx>>()
                        {
                            code = 200,
                            message = "success",
                            data = AutoFinanceGlobals.AutoFinanceService.GetFinanceBaseIces()
                        };
                        this.Send(connId, 30001, setRulesResponse, response.pack.RequestId);
                        break;
                    case 30002:
                        CommonResultRespone<List<FinanceBaseEx>> listRulesResponse = new CommonResultRespone<List<FinanceBaseEx>>()
                        {
                            code = 200,
                            message = "success",
                            data = AutoFinanceGlobals.AutoFinanceService.GetFinanceBaseIces()
                        };
                        this.Send(connId, 30002, listRulesResponse, response.pack.RequestId);
                        break;
                }
            }
            catch (Exception ex)
            { 
                // Any failure, including bad JSON, is answered with code 500 and the exception
                // message under the same command and request id.
                this.Send(connId, response.pack.Cmd, new CommonResultRespone<List<FinanceBaseEx>>() { code = 500, message = ex.Message }, response.pack.RequestId);
            }
        }
        private HandleResult OnClose(IntPtr connId, SocketOperation enOperation, int errorCode)
        {
            // Both entries are dropped under one lock so a closed connection leaves no parse
            // state.
            lock (pkgInfos) { pkgInfos.Remove(connId); rsps.Remove(connId); }
            return HandleResult.Ok;
        }

        private HandleResult OnShutdown()
        {
            return HandleResult.Ok;
        }

        #endregion
        /// <summary>
        /// The state is only assigned here; nothing in this class reads it.
        /// </summary>
        private void SetAppState(AppState state)
        {
            appState = state;
        }

        private void Destroy()
        {
            server.Destroy();
        }
    }
}
