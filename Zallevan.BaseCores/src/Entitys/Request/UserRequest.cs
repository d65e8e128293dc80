/*
 * Protobuf-net request messages for login, the push channel, merchant token setup, creating and
 * editing users, and user status and password changes. Also holds two small carriers that hold
 * only the merchant number, or the merchant number plus a user number.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Commons;

namespace Zallevan.BaseCores.Entitys.Request
{
    /// <summary>
    /// 用户登录（30002；归集服务30067，心跳21095）
    /// </summary>
    [ProtoContract]
    public class LoginUser
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string userName { get; set; }
        [ProtoMember(3)] public string passWord { get; set; }
        [ProtoMember(4)] public string deviceId { get; set; }
        [ProtoMember(5)] public string verifyCode { get; set; }
        [ProtoMember(6)] public string version { get; set; }
        [ProtoMember(7)] public int verifyType { get; set; }
        [ProtoMember(8)] public string ip { get; set; }
    }

    /// <summary>
    /// 请求推送通道（11002），Username为"商户号@用户编号"
    /// </summary>
    [ProtoContract]
    public class PushRequestFeild
    {
        /// <summary>
        /// Example: merchant 1001 and user 7 give the Username "1001@7".
        /// </summary>
        [ProtoMember(1)] public string Username { get; set; }
        [ProtoMember(2)] public string Passwd { get; set; }
    }

    /// <summary>
    /// 验证/初始化商户ctoken,stoken
    /// </summary>
    [ProtoContract]
    public class ReqInitMerchanInfoFeild
    {
        [ProtoMember(1)] public string ctoken { get; set; }
        [ProtoMember(2)] public string stoken { get; set; }
        [ProtoMember(3)] public long merchantId { get; set; }
        [ProtoMember(4)] public string firstInitPwd { get; set; }
        /// <summary>
        /// RspInitMerchanInfoData carries ctoken, stoken, merchantId and firstInitPwd at different
        /// tags, and uses tag 5 for permissionPubkey where this message uses apiKey. Values must be
        /// copied between the two by name, never by reusing the encoded bytes.
        /// </summary>
        [ProtoMember(5)] public string apiKey { get; set; }
    }

    /// <summary>
    /// 新增（userId为0）或修改用户（字段由调用方填写），LimimtData为支持币种及限额，passWord为空时不改密码
    /// </summary>
    [ProtoContract]
    public class ReqSetUserInfoFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        /// <summary>
        /// userId 0 selects the create case; any other value names the user to update. An edit that
        /// leaves userId at 0 is therefore treated as a new user.
        /// </summary>
        [ProtoMember(2)] public long userId { get; set; }
        [ProtoMember(3)] public string userName { get; set; }
        [ProtoMember(4)] public string nickName { get; set; }
        /// <summary>
        /// An empty string keeps the current password; any non-empty text replaces it.
        /// </summary>
        [ProtoMember(5)] public string passWord { get; set; }
        [ProtoMember(6)] public int userType { get; set; }
        /// <summary>
        /// LimimtData uses the same CoinLimit list as RspUserDetailsFeild, so limits read from the
        /// server can be edited and sent back in the same shape. A null list sends no entries.
        /// </summary>
        [ProtoMember(7)] public List<CoinLimit> LimimtData { get; set; }
    }

    /// <summary>
    /// 商户号
    /// </summary>
    [ProtoContract]
    public class ReqCommonMerchantIdFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
    }

    /// <summary>
    /// 商户号+用户编号
    /// </summary>
    [ProtoContract]
    public class ReqCommonMerchantIdUserIdFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public long userId { get; set; }
    }

    /// <summary>
    /// 修改用户状态
    /// </summary>
    [ProtoContract]
    public class ReqAlterUserStatusFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public long userId { get; set; }
        /// <summary>
        /// UserInfoFeild reports status as 1 for enabled and 0 for disabled.
        /// </summary>
        [ProtoMember(3)] public int status { get; set; }
    }

    /// <summary>
    /// 修改登录密码（密码已加密）
    /// </summary>
    [ProtoContract]
    public class ReqAlterPasswordFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public long userId { get; set; }
        [ProtoMember(3)] public string oldpassword { get; set; }
        [ProtoMember(4)] public string newpassword { get; set; }
    }
}
