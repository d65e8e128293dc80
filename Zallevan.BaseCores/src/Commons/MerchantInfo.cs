/*
 * Holds merchant data in two forms. MerchantBase is the shape returned by the HTTP interface.
 * MerchantInfo is the shape stored on this machine, with local extras such as the main password,
 * permission key and activation flag. MerChantDataBase collects the stored records.
 * CommonResultRespone wraps any HTTP result as code, message and typed data, with an object-typed
 * form for untyped results.
 */
using System.Collections.Generic;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 商户基本信息（HTTP接口返回）
    /// </summary>
    public class MerchantBase
    {
        public long merchantId { get; set; }
        public string stoken { get; set; }
        public string ctoken { get; set; }
        public string apiKey { get; set; }
        public string ip { get; set; }
        public string port { get; set; }
    }

    public class MerchantBaseResponse
    {
        public int code { get; set; }
        public MerchantBase data { get; set; }
    }

    /// <summary>
    /// 本地保存的商户信息，字段名同VerifyOperate以便CtoDParser复制
    /// </summary>
    public class MerchantInfo
    {
        public long merchanId { get; set; }
        public string ctoken { get; set; }
        public string stoken { get; set; }
        public string apikey { get; set; }
        public string mainpassword { get; set; }
        public string ip { get; set; }
        public string port { get; set; }
        public string permissionPubkey { get; set; }
        public bool actived { get; set; }
    }

    /// <summary>
    /// 本机商户数据集
    /// </summary>
    public class MerChantDataBase
    {
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<MerchantInfo> merchantData { get; set; } = new List<MerchantInfo>();
    }

    /// <summary>
    /// HTTP通用返回
    /// </summary>
    public class CommonResultRespone<T>
    {
        public int code { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }

    public class CommonResultRespone : CommonResultRespone<object>
    {
    }
}
