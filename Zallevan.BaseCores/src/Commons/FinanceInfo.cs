/*
 * Holds small data shapes for the device identifier, stored user agreement records,
 * automatic-collection settings, and a generic HTTP response whose data payload is typed by T.
 */
using System.Collections.Generic;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 本机终端标识
    /// </summary>
    public class MacDevice
    {
        public string deviceGuid { get; set; }
    }

    /// <summary>
    /// 本机记录的用户协议同意情况
    /// </summary>
    public class UserDealInfo
    {
        /// <summary>
        /// Starts empty, so a fresh record holds no agreements rather than null.
        /// </summary>
        public List<UserDealData> userDealData { get; set; } = new List<UserDealData>();
    }

    /// <summary>
    /// 自动归集币种设置，reserved为3时需定时取引用区块
    /// </summary>
    public class AutoCoinSetting
    {
        public int reserved { get; set; }
    }

    /// <summary>
    /// HTTP通用返回（code为200时data有效）
    /// </summary>
    public class HttpBaseResponse<T>
    {
        public int code { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
