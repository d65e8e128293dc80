/*
 * Protobuf-net reply shapes shared across requests: error bodies, generic results and the merchant
 * setup reply. Also holds CommonInfoFeild, a plain class handed to callbacks.
 */
using ProtoBuf;

namespace Zallevan.BaseCores.Entitys.Response
{
    /// <summary>
    /// 错误回执（Code为REQUEST_ERROR时的包体）
    /// </summary>
    [ProtoContract]
    public class CommonResult
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        /// <summary>
        /// CommonResult and RspCommonFeild share tags 1 and 2. A RspCommonFeild body therefore
        /// decodes as a CommonResult, with field 3 skipped as unknown.
        /// </summary>
        [ProtoMember(2)] public string resultMsg { get; set; }
    }

    /// <summary>
    /// 交给回调的错误信息，ErrorID为0表示成功
    /// </summary>
    public class CommonInfoFeild
    {
        public int ErrorID { get; set; }
        public string ErrorMsg { get; set; }
    }

    /// <summary>
    /// 通用回执
    /// </summary>
    [ProtoContract]
    public class RspCommonFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        [ProtoMember(3)] public string resultData { get; set; }
    }

    /// <summary>
    /// 通用回执，resultData为JSON
    /// </summary>
    [ProtoContract]
    public class EOSCommonResult
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        /// <summary>
        /// EOSCommonResult and BaseResponseMessage have the same tags and types, so the same bytes
        /// decode into either one.
        /// </summary>
        [ProtoMember(2)] public string resultData { get; set; }
    }

    /// <summary>
    /// 通用回执，resultData为JSON
    /// </summary>
    [ProtoContract]
    public class BaseResponseMessage
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultData { get; set; }
    }

    /// <summary>
    /// 验证/初始化商户回执
    /// </summary>
    [ProtoContract]
    public class RspInitMerchanInfoFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        /// <summary>
        /// resultData is a nested message at tag 3. When it is absent on the wire it decodes as
        /// null, so check it before reading its fields.
        /// </summary>
        [ProtoMember(3)] public RspInitMerchanInfoData resultData { get; set; }
    }

    /// <summary>
    /// 服务端回传的商户信息
    /// </summary>
    [ProtoContract]
    public class RspInitMerchanInfoData
    {
        /// <summary>
        /// The tag order differs from ReqInitMerchanInfoFeild: merchantId is tag 1 here and tag 3
        /// there.
        /// </summary>
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string ctoken { get; set; }
        [ProtoMember(3)] public string stoken { get; set; }
        [ProtoMember(4)] public string firstInitPwd { get; set; }
        [ProtoMember(5)] public string permissionPubkey { get; set; }
    }
}
