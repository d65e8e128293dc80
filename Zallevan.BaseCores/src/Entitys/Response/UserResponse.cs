/*
 * Protobuf-net replies for login, a merchant's user list, user details and permissions. Also holds
 * UserDealData, a plain class for agreement flags kept on the device.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Commons;

namespace Zallevan.BaseCores.Entitys.Response
{
    /// <summary>
    /// 登录回执，needResetPwd为0时需重置密码
    /// </summary>
    [ProtoContract]
    public class RspLoginUser
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public long userId { get; set; }
        [ProtoMember(4)] public string userName { get; set; }
        [ProtoMember(5)] public string nickName { get; set; }
        [ProtoMember(6)] public int userType { get; set; }
        /// <summary>
        /// The sense is inverted: 0 asks for a reset. A missing field also decodes as 0, so it too
        /// means a reset is needed.
        /// </summary>
        [ProtoMember(7)] public int needResetPwd { get; set; }
        [ProtoMember(8)] public int canSumTransLog { get; set; }
        [ProtoMember(9)] public int canProxyPay { get; set; }
    }

    /// <summary>
    /// 用户协议同意情况（本地保存）
    /// </summary>
    public class UserDealData
    {
        public long userId { get; set; }
        public long merchantId { get; set; }
        public int userDealIsAgreed { get; set; }
        public int proxyDealIsAgreed { get; set; }
    }

    /// <summary>
    /// 商户信息
    /// </summary>
    [ProtoContract]
    public class RspGetUserInfoFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        [ProtoMember(3)] public long merchantId { get; set; }
        /// <summary>
        /// userData has no initializer, so a reply without users can decode it as null.
        /// </summary>
        [ProtoMember(4)] public List<UserInfoFeild> userData { get; set; }
    }

    /// <summary>
    /// 商户下的用户，status 1启用 0停用
    /// </summary>
    [ProtoContract]
    public class UserInfoFeild
    {
        [ProtoMember(1)] public long userId { get; set; }
        [ProtoMember(2)] public string userName { get; set; }
        [ProtoMember(3)] public string nickName { get; set; }
        [ProtoMember(4)] public int userType { get; set; }
        [ProtoMember(5)] public int status { get; set; }
    }

    /// <summary>
    /// 用户详情（支持币种及限额）
    /// </summary>
    [ProtoContract]
    public class RspUserDetailsFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        [ProtoMember(3)] public long userId { get; set; }
        /// <summary>
        /// This is the same CoinLimit list as ReqSetUserInfoFeild.LimimtData, so limits read here
        /// can be edited and sent back in the same shape.
        /// </summary>
        [ProtoMember(4)] public List<CoinLimit> LimimtData { get; set; }
    }

    /// <summary>
    /// 用户权限
    /// </summary>
    [ProtoContract]
    public class RspQueryPermission
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        [ProtoMember(3)] public long userId { get; set; }
        /// <summary>
        /// userType is an int here, as it is in RspLoginUser, UserInfoFeild and
        /// ReqSetUserInfoFeild, so compare it against the same codes.
        /// </summary>
        [ProtoMember(4)] public int userType { get; set; }
    }
}
