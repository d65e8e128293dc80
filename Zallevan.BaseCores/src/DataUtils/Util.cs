/*
 * Static helpers for native interop, MD5 hashing, millisecond timestamps counted from the Unix
 * epoch, and JSON. toSbyte and toObj allocate unmanaged memory that nothing here frees. The today
 * and yesterday timestamps are cached in static fields until a caller asks for a refresh.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.IO;

namespace Zallevan.BaseCores.DataUtils
{
    public class Util
    {
        //字符串转指针
        public static IntPtr toSbyte(string str)
        {
            // The caller must release this ANSI buffer with Marshal.FreeHGlobal.
            IntPtr intPtr = Marshal.StringToHGlobalAnsi(str);
            return intPtr;
        }

        //委托 方法 转 IntPtr
        public static IntPtr toVoid(Delegate d)
        {
            // A null delegate maps to a zero pointer. The caller must keep the delegate alive
            // while native code may call the pointer.
            if (d == null) return new IntPtr(0);
            IntPtr ptrFun = Marshal.GetFunctionPointerForDelegate(d);
            return ptrFun;
        }
        //对象 转 IntPtr
        public static IntPtr toObj(Object obj)
        {
            int datasize = Marshal.SizeOf(obj);
            IntPtr buff = Marshal.AllocHGlobal(datasize);
            Marshal.StructureToPtr(obj, buff, false);
            return buff;
        }
        //MD5加密字符串
        public static string MD5Encrypt(string str)
        {
            MD5 md5 = MD5.Create();
            // Encoding.Default depends on the platform. The result is 32 lowercase hex characters.
            Byte[] data = md5.ComputeHash(Encoding.Default.GetBytes(str));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("x2"));
            }
            return sb.ToString();
        }
        //当前日期时间转时间戳
        public static long GetTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds);
        }

        //日期时间转时间戳
        public static long GetTimeStamp(DateTime dateTime)
        {
            // No Kind conversion is done, so dateTime should already be UTC.
            TimeSpan ts = dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds);
        }

        private static long todayTimeStamp, yesterdayTimeStamp;
        //今日零点时间戳，refresh为true时重新计算
        public static long GetTodayTimeStamp(bool refresh)
        {
            // A value of 0 marks an empty cache. Without refresh, the first value is kept even
            // after midnight.
            if (refresh || todayTimeStamp == 0) todayTimeStamp = GetTimeStamp(DateTime.Today.ToUniversalTime());
            return todayTimeStamp;
        }

        //昨日零点时间戳，refresh为true时重新计算
        public static long GetYesterdayTimeStamp(bool refresh)
        {
            if (refresh || yesterdayTimeStamp == 0) yesterdayTimeStamp = GetTimeStamp(DateTime.Today.AddDays(-1).ToUniversalTime());
            return yesterdayTimeStamp;
        }

        //时间戳转日期时间
        public static DateTime GetTime(string timeStamp)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending four zeros multiplies milliseconds by 10,000 to get 100-ns ticks: "1000"
            // becomes 10,000,000 ticks, one second after the local-time epoch.
            long lTime = long.Parse(timeStamp + "0000");
            TimeSpan toNow = new TimeSpan(lTime);
            return dtStart.Add(toNow);
        }
        //签名
        public static string sign(string loginNo, long timestamp, string signKey)
        {
            // The timestamp is joined as decimal text between loginNo and signKey, and the hash is
            // uppercased.
            string signValue = MD5Encrypt(loginNo + timestamp + signKey).ToUpper();
            return signValue;
        }

        //对象转json
        public static string ObjectToJson(Object obj)
        {
            // obj must be non-null, since its runtime type picks the serializer. The whole stream
            // is decoded as UTF-8.
            var serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            serializer.WriteObject(ms, obj);
            byte[] bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            return Encoding.UTF8.GetString(bytes);
        }

    }
}
