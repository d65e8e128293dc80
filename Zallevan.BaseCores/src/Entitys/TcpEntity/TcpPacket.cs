/*
 * Defines the binary packet model for the TCP link. ByteBuffer appends numbers to a growable byte
 * list in big-endian order and reads them back from a separate forward-only cursor. RequestPacket
 * holds the outgoing fields and computes its total size, while Pack, ResponsePacket, PkgInfo and
 * ResponseCode model replies. A buffer must be read in the same field order it was written.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Zallevan.BaseCores.Entitys.TcpEntity
{
    /// <summary>
    /// 字节缓冲区（网络字节序，大端）
    /// </summary>
    public class ByteBuffer
    {
        private readonly List<byte> buf = new List<byte>();
        /// <summary>
        /// Next byte to read. It only moves forward and is independent of writes, so reading never
        /// removes bytes from buf.
        /// </summary>
        private int readIndex = 0;

        public static ByteBuffer Allocate() { return new ByteBuffer(); }

        public static ByteBuffer Allocate(byte[] bytes)
        {
            ByteBuffer buffer = new ByteBuffer();
            // Received bytes are copied in unchanged with the cursor at 0, ready to be read field
            // by field in sending order.
            buffer.buf.AddRange(bytes);
            return buffer;
        }

        private void Write(byte[] bytes)
        {
            // BitConverter yields host order, so on little-endian hosts the bytes are reversed to
            // put the most significant byte first; e.g. WriteInt(1) appends 00 00 00 01.
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            buf.AddRange(bytes);
        }

        private byte[] Read(int len)
        {
            // GetRange throws ArgumentException when fewer than len bytes remain after readIndex,
            // and the cursor is then left where it was.
            byte[] bytes = buf.GetRange(readIndex, len).ToArray();
            readIndex += len;
            if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }

        public void WriteInt(int value) { Write(BitConverter.GetBytes(value)); }

        public void WriteLong(long value) { Write(BitConverter.GetBytes(value)); }

        public void WriteShort(short value) { Write(BitConverter.GetBytes(value)); }

        /// <summary>
        /// Raw bytes go in as given, without the reversal applied to numbers.
        /// </summary>
        public void WriteBytes(byte[] bytes) { buf.AddRange(bytes); }

        public int ReadInt() { return BitConverter.ToInt32(Read(4), 0); }

        public long ReadLong() { return BitConverter.ToInt64(Read(8), 0); }

        public short ReadShort() { return BitConverter.ToInt16(Read(2), 0); }

        public byte[] ToArray() { return buf.ToArray(); }
    }

    /// <summary>
    /// 请求包：长度、序号、指令、版本、终端类型、请求序号、包体；长度为整个包的字节数
    /// </summary>
    public class RequestPacket
    {
        public int length
        {
            // Fixed fields total 22 bytes (4 + 8 + 2 + 4 + 4), plus the UTF-8 size of terminalType
            // and the body; e.g. "wins" and a 10-byte body give 22 + 4 + 10 = 36, and a null
            // string or body counts as 0.
            get { return 4 + 8 + 2 + 4 + Encoding.UTF8.GetBytes(terminalType ?? "").Length + 4 + (body == null ? 0 : body.Length); }
        }

        public long sequenceId { get; set; }

        public short cmd { get; set; }

        public int version { get; set; }

        public string terminalType { get; set; }

        public int requestId { get; set; }

        public byte[] body { get; set; }
    }

    /// <summary>
    /// 响应包头
    /// </summary>
    public class Pack
    {
        public int Length { get; set; }

        public long SequenceId { get; set; }

        public short Cmd { get; set; }

        public int Code { get; set; }

        public int RequestId { get; set; }
    }

    /// <summary>
    /// 响应包：包头（长度、序号、指令、状态码、请求序号共22字节）及包体
    /// </summary>
    public class ResponsePacket
    {
        /// <summary>
        /// Length 4 + SequenceId 8 + Cmd 2 + Code 4 + RequestId 4 = 22 bytes.
        /// </summary>
        public const int HEADER_LENGTH = 22;

        public Pack pack = new Pack();

        public byte[] data;
    }

    /// <summary>
    /// 包接收状态：先收包头，再收包体
    /// </summary>
    public class PkgInfo
    {
        public bool IsHeader = true;

        /// <summary>
        /// Starts by expecting exactly the fixed header size.
        /// </summary>
        public int Length = ResponsePacket.HEADER_LENGTH;
    }

    /// <summary>
    /// 响应状态码
    /// </summary>
    public class ResponseCode
    {

        public static readonly ResponseCode REQUEST_ERROR = new ResponseCode(1);

        public ResponseCode(int code) { responseCode = code; }

        public int responseCode { get; private set; }
    }
}
