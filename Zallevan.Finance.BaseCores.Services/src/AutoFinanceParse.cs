/*
 * Req writes a local-interface frame: header fields, then an optional body. Rsp hands the header
 * bytes to Parse.Rsp, so both directions share one layout.
 */
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.TcpEntity;

namespace Zallevan.Finance.BaseCores.Services
{
    /// <summary>
    /// 本地接口协议：包头同Parse.Rsp（长度、序号、指令、状态码、请求编号），包体为JSON
    /// </summary>
    public static class AutoFinanceParse
    {
        public static byte[] Req(short cmd, long sequenceId, int requestId, byte[] body, int code)
        {
            ByteBuffer bytes = ByteBuffer.Allocate();
            // The length counts header plus body, e.g. HEADER_LENGTH + 10 for a 10-byte body and
            // HEADER_LENGTH for null. The write order must match what Parse.Rsp reads: length,
            // sequence, command, code, request id.
            bytes.WriteInt(ResponsePacket.HEADER_LENGTH + (body == null ? 0 : body.Length));
            bytes.WriteLong(sequenceId);
            bytes.WriteShort(cmd);
            bytes.WriteInt(code);
            bytes.WriteInt(requestId);
            if (body != null) bytes.WriteBytes(body);
            return bytes.ToArray();
        }

        public static ResponsePacket Rsp(byte[] header)
        {
            return Parse.Rsp(header);
        }
    }
}
