/*
 * Exchanges requests and replies with a device over one serial port held in a single field. The
 * constructor configures it at 115200 baud, 8 data bits, even parity and one stop bit, with RTS
 * raised. Each ReadPort variant opens the port on first use, writes a request and polls
 * BytesToRead, sleeping 1 ms per pass, until data arrives or the pass count exceeds ReadTimeout.
 * The byte variant and ReadPort1 then pause and take whatever is buffered, while the string
 * ReadPort parses a framed reply; SetTimeout changes the limit for all later calls.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace Zallevan.BaseCores.Commons
{
    public class SerialBase
    {
        /// <summary>
        /// Shared by every method; once opened it stays open, so all later requests go through the
        /// same port.
        /// </summary>
        SerialPort serialPort = null;

        /// <summary>
        /// readTimeOut is in milliseconds and also bounds the polling loops; -1,
        /// SerialPort.InfiniteTimeout, makes them wait indefinitely. The port is only configured
        /// here and is opened later by the first ReadPort call.
        /// </summary>
        public SerialBase(string comPortName, int readTimeOut)
        {
            if (serialPort == null)
            {
                serialPort = new SerialPort(comPortName);
                serialPort.Encoding = Encoding.Default;
                serialPort.ReadBufferSize = 1024;
                serialPort.WriteBufferSize = 1024;
                serialPort.BaudRate = 115200;
                serialPort.Parity = System.IO.Ports.Parity.Even;
                serialPort.DataBits = 8;
                serialPort.StopBits = StopBits.One;
                serialPort.Handshake = Handshake.None;
                serialPort.RtsEnable = true;
                serialPort.ReadTimeout = readTimeOut;
            }
        }

        /// <summary>
        /// Affects both the polling loops, which compare their pass count to ReadTimeout, and
        /// blocking Read calls, which throw TimeoutException when it elapses.
        /// </summary>
        public void SetTimeout(int timeout)
        {
            serialPort.ReadTimeout = timeout;
        }

        /// <summary>
        /// 读返回字节码
        /// </summary>
        public byte[] ReadPort(byte[] sendData, string comPortName = "", int readTimeOut = -1)
        {
            // comPortName and readTimeOut only matter when no port exists yet; otherwise the
            // existing port and its current timeout are used.
            if (serialPort == null)
            {
                serialPort = new SerialPort(comPortName);
                serialPort.Encoding = Encoding.Default;
                serialPort.ReadBufferSize = 1024;
                serialPort.WriteBufferSize = 1024;
                serialPort.BaudRate = 115200;
                serialPort.Parity = System.IO.Ports.Parity.Even;
                serialPort.DataBits = 8;
                serialPort.StopBits = StopBits.One;
                serialPort.Handshake = Handshake.None;
                serialPort.RtsEnable = true;
                serialPort.ReadTimeout = readTimeOut;
            }
            if (!serialPort.IsOpen)
            {
                serialPort.Open();
            }
            serialPort.Write(sendData, 0, sendData.Length);
            int j = 0;
            // Waits for the first byte as the string reads do; no answer within ReadTimeout gives
            // an empty array.
            while (serialPort.BytesToRead == 0)
            {
                j++;
                if (serialPort.ReadTimeout != SerialPort.InfiniteTimeout && j > serialPort.ReadTimeout)
                    return new byte[0];
                System.Threading.Thread.Sleep(1);
            }
            // The 50 ms pause lets more of the reply arrive, since only bytes already buffered are
            // read; bytes arriving later stay buffered for the next call.
            System.Threading.Thread.Sleep(50);

            byte[] data = new byte[serialPort.BytesToRead];
            serialPort.Read(data, 0, data.Length);
            return data;
        }
        /// <summary>
        /// 读返回字符串
        /// </summary>
        /// <param name="sendData">发送数据</param>
        /// <param name="comPortName">端口名</param>
        /// <param name="readTimeOut">读取超时</param>
        public string ReadPort(string sendData, string comPortName = "", int readTimeOut = -1)
        {
            // Any exception, including TimeoutException from a blocking Read, returns the fixed
            // JSON string in the catch block instead of propagating.
            try
            {
                // The trailing newline ends the request line; the reply is then expected as a
                // framed message.
                string toSend = sendData + "\n";
                if (serialPort == null)
                {
                    serialPort = new SerialPort(comPortName);
                    serialPort.Encoding = Encoding.Default;
                    serialPort.BaudRate = 115200;
                    serialPort.Parity = System.IO.Ports.Parity.Even;
                    serialPort.DataBits = 8;
                    serialPort.StopBits = StopBits.One;
                    serialPort.Handshake = Handshake.None;
                    serialPort.RtsEnable = true;
                    serialPort.ReadTimeout = readTimeOut;
                }
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
                serialPort.Write(toSend);
                int j = 0;
                // With ReadTimeout 1000 this gives up after about 1000 iterations, roughly one
                // second, returning ""; an infinite ReadTimeout (-1) waits.
                while (serialPort.BytesToRead == 0)
                {
                    j++;
                    if (serialPort.ReadTimeout != SerialPort.InfiniteTimeout && j > serialPort.ReadTimeout)
                        return "";
                    System.Threading.Thread.Sleep(1);
                }

                byte[] reHead = new byte[1];
                byte[] reHeadNext = new byte[1];
                // Scans byte by byte for the header 0xFC 0xFD, discarding anything before it;
                // reHead keeps the previous byte, so both must arrive in that order.
                while (!(reHead[0] == 0xFC && reHeadNext[0] == 0xFD))
                {
                    reHead[0] = reHeadNext[0];
                    reHeadNext[0] = 0;
                    serialPort.Read(reHeadNext, 0, 1);
                }

                byte[] reLen = new byte[4];
                serialPort.Read(reLen, 0, 4);

                // The length is four little-endian bytes: 0x10 0x00 0x00 0x00 gives 16; a last
                // byte of 0x80 or more makes len negative and the call returns an empty string.
                int len = reLen[0];
                len += reLen[1] << 8;
                len += reLen[2] << 16;
                len += reLen[3] << 24;
                if (len < 0)
                    return "";
                byte[] reContent;
                using (MemoryStream contentStream = new MemoryStream())
                {
                    // Reads in chunks no larger than the read buffer until len bytes are
                    // collected; Read may return fewer bytes than requested, hence the loop, and a
                    // count of zero stops early with shorter content.
                    byte[] chunk = new byte[Math.Max(serialPort.ReadBufferSize, 1)];
                    int remaining = len;
                    while (remaining > 0)
                    {
                        int count = serialPort.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                        if (count <= 0)
                            break;
                        contentStream.Write(chunk, 0, count);
                        remaining -= count;
                    }
                    reContent = contentStream.ToArray();
                }

                byte[] reEnd = new byte[2];
                serialPort.Read(reEnd, 0, 2);

                // Only content followed by the trailer 0xFE 0xFF is accepted; any other trailer
                // gives an empty string.
                if (reEnd[0] == 0xFE && reEnd[1] == 0xFF)
                {
                    string reBack = Encoding.Default.GetString(reContent);
                    // Removes every occurrence of the sent text, so a device echo of the request
                    // does not appear in the result.
                    reBack = reBack.Replace(sendData, "");
                    return reBack;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                return "{\"status\":1,\"content\":\"\",\"request_id\":-1}";
            }
        }

        public string ReadPort1(string sendData, string comPortName = "", int readTimeOut = -1)
        {
            string toSend = sendData + "\n";
            if (serialPort == null)
            {
                serialPort = new SerialPort(comPortName);
                serialPort.Encoding = Encoding.Default;
                serialPort.BaudRate = 115200;
                serialPort.Parity = System.IO.Ports.Parity.Even;
                serialPort.DataBits = 8;
                serialPort.StopBits = StopBits.One;
                serialPort.Handshake = Handshake.None;
                serialPort.RtsEnable = true;
                serialPort.ReadTimeout = readTimeOut;
            }
            if (!serialPort.IsOpen)
            {
                serialPort.Open();
            }
            serialPort.Write(toSend);
            int j = 0;
            while (serialPort.BytesToRead == 0)
            {
                j++;
                if (serialPort.ReadTimeout != SerialPort.InfiniteTimeout && j > serialPort.ReadTimeout)
                    return "";
                System.Threading.Thread.Sleep(1);
            }
            // Unlike the byte variant, waits a full second after the first byte, then returns
            // everything buffered as text without looking for a frame.
            System.Threading.Thread.Sleep(1000);

            byte[] data = new byte[serialPort.BytesToRead];
            serialPort.Read(data, 0, data.Length);
            string reBack = Encoding.Default.GetString(data);
            reBack = reBack.Replace(sendData, "");

            return reBack;
        }
    }
}
