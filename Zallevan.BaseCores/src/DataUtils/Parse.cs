/*
 * Builds and parses the binary frames of a TCP protocol and converts message bodies. Req writes a
 * request header and body into one byte array. The two Rsp overloads read a response header back:
 * one fills a Pack and returns the body, the other returns both in a ResponsePacket. decode
 * un-gzips a body, and Serializer<T> with its extension methods turns objects into protobuf bytes
 * and back.
 */
using Zallevan.BaseCores.Entitys.TcpEntity;
using ProtoBuf;
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Data;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.IO;
using System.IO.Compression;

namespace Zallevan.BaseCores.DataUtils
{
    public class Parse
    {
        //请求函数
        public static Byte[] Req(short cmd, long sequenceId, int version, int requestId, byte[] body, string terminalType = "wins")
        {
            RequestPacket req = new RequestPacket();
            req.cmd = cmd;
            req.sequenceId = sequenceId;
            req.version = version;
            req.body = body;
            req.terminalType = terminalType;
            req.requestId = requestId;

            // The length is taken from RequestPacket rather than counted from the bytes written
            // below, and it goes first in the frame.
            int length = req.length;
            ByteBuffer bytes = ByteBuffer.Allocate();

            bytes.WriteInt(length);
            bytes.WriteLong(req.sequenceId);
            bytes.WriteShort(req.cmd);
            bytes.WriteInt(req.version);
            // The terminal type is written as raw UTF-8 with no length prefix, so the default
            // "wins" adds exactly 4 bytes between version and requestId.
            bytes.WriteBytes(Encoding.UTF8.GetBytes(req.terminalType));
            bytes.WriteInt(req.requestId);
            // A null body yields a header-only frame.
            if (req.body != null) bytes.WriteBytes(req.body);

            return bytes.ToArray();

        }
        //响应函数
        public static Byte[] Rsp(Byte[] data, out Pack pack)
        {
            pack = new Pack(); ;

            ByteBuffer bytes = ByteBuffer.Allocate(data);

            pack.Length = bytes.ReadInt();
            pack.SequenceId = bytes.ReadLong();
            pack.Cmd = bytes.ReadShort();
            pack.Code = bytes.ReadInt();

            // The header is 4+8+2+4 = 18 bytes (length, sequence id, cmd, code). Bytes past
            // pack.Length are dropped and then the header is skipped, so Length counts the whole
            // frame: Length 50 gives a 32-byte body.
            data = data.Skip<Byte>(0).Take(pack.Length).ToArray<Byte>();
            Byte[] body = data.Skip<Byte>(18).Take(pack.Length - 18).ToArray<Byte>();

            return body;
        }

        //响应函数
        public static ResponsePacket Rsp(Byte[] data)
        {
            ResponsePacket responsePacket = new ResponsePacket();
            ByteBuffer bytes = ByteBuffer.Allocate(data);

            responsePacket.pack.Length = bytes.ReadInt();
            responsePacket.pack.SequenceId = bytes.ReadLong();
            responsePacket.pack.Cmd = bytes.ReadShort();
            responsePacket.pack.Code = bytes.ReadInt();
            responsePacket.pack.RequestId = bytes.ReadInt();
            // Unlike the other overload, this one also reads a request id, and its body runs from
            // HEADER_LENGTH to the end of data without trimming to pack.Length.
            responsePacket.data = data.Skip<Byte>(ResponsePacket.HEADER_LENGTH).Take(data.Length - ResponsePacket.HEADER_LENGTH).ToArray<Byte>();
            return responsePacket;
        }

        //解码包体：后台对归集服务的回执包体做GZip压缩
        public static Byte[] decode(Byte[] data)
        {
            // Null or empty input is returned as-is instead of being passed to GZipStream.
            if (data == null || data.Length == 0) return data;
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        //Class 和 Struct 转换
        public static R ClsToStruct<T, R>(T t)  where R : new ()
        {
            // Copies each public instance property of T into the public field of R whose name
            // matches ignoring case. Null input, or an R with no public fields, gives default(R).
            if (t == null) return default(R);
            PropertyInfo[] infos = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            FieldInfo[] finfos = typeof(R).GetFields();
            if (finfos.Length == 0) return default(R);
            R r = new R();
            // R is boxed once so that SetValue on a struct updates this one boxed copy. Passing r
            // directly would box a fresh copy on each call and lose the writes.
            object boxed = r;
            foreach (PropertyInfo info in infos)
            {
                foreach (FieldInfo finfo in finfos)
                {
                    if (info.Name.ToLower() == finfo.Name.ToLower())
                    {
                        object value = info.GetValue(t, null);
                        // SetValue throws if the property value cannot be assigned to the field's
                        // type.
                        finfo.SetValue(boxed, value);
                    }
                }
            }

            return (R)boxed;
        }
    }

    public class Serializer<T>
    {
        /// <summary>
        /// 序列化
        /// </summary>
        public static byte[] ToBytes(T t)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, t);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public static T ToObject(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                var p = Serializer.Deserialize<T>(stream);
                return p;
            }
        }
    }

    /// <summary>
    /// 序列化扩展：obj.ToBytes() / bytes.ToObject&lt;T&gt;()，同Serializer&lt;T&gt;
    /// </summary>
    public static class SerializerExtensions
    {
        /// <summary>
        /// These forward to Serializer&lt;T&gt;, with T inferred from the static type of the
        /// argument.
        /// </summary>
        public static byte[] ToBytes<T>(this T t)
        {
            return Serializer<T>.ToBytes(t);
        }

        public static T ToObject<T>(this byte[] bytes)
        {
            return Serializer<T>.ToObject(bytes);
        }
    }
}
