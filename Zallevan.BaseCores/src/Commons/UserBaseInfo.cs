/*
 * Holds account records for login and merchant setup. UserBaseData extends the connection and
 * credential fields of UserBase with user type, names and verification fields. UserBaseInfo keeps
 * a list of these records and LatestLoginUser keeps a single one. VerifyOperate adds verify and
 * init result flags and a permission public key to SetMerchantInfoRequest. SerializerErrorData
 * collects SerializerError entries that record exception details with a command number and raw
 * bytes.
 */
using System;
using System.Collections.Generic;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 本机collect.sqlite 所有者账户数据集
    /// </summary>
    public class UserBaseInfo
    {
        /// <summary>
        /// 本机collect.sqlite 所有者账户数据集
        /// </summary>
        private List<UserBaseData> _userBaseData;
        /// <summary>
        /// 本机collect.sqlite 所有者账户数据集
        /// </summary>
        public List<UserBaseData> userBaseData
        {
            get
            {
                // The list is created on first read, so the getter never returns null. Null may
                // still be assigned through the setter, and the next read then replaces it with a
                // new empty list.
                if (_userBaseData == null)
                    _userBaseData = new List<UserBaseData>();
                return _userBaseData;
            }
            set { _userBaseData = value; }
        }


    }

    public class LatestLoginUser
    {
        /// <summary>
        /// 最近一次登录的记录
        /// </summary>
        public UserBaseData userBaseData { get; set; }
    }

    public class UserBaseData: UserBase
    {
        /// <summary>
        /// 用户类型 0:普通  1:机构管理员
        /// </summary>
        public int userType { get; set; }
        /// <summary>
        /// 用户名程
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        public string nickName { get; set; }
        public string verifyCode { get; set; }
        public int verifyType { get; set; }


    }

    public class UserBase
    {
        /// <summary>
        /// iPv4/iPv6地址
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public long port { get; set; }
        /// <summary>
        /// 登录成功后才会获得的userId
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 登录则='0'; 如果是合作商用户需要传过来
        /// </summary>
        public long merchantId { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public string password { get; set; }
    }

    public class VerifyOperate : SetMerchantInfoRequest
    {
        public bool verifySucceed { get; set; }

        public bool initSucceed { get; set; }

        public string permissionPubKey { get; set; }
    }

    public class SerializerErrorData
    {
        public SerializerErrorData()
        {
            // The list starts empty, so entries can be added without a null check.
            dataList = new List<SerializerError>();
        }

        public List<SerializerError> dataList { get; set; }
    }

    public class SerializerError
    {
        public string dateTime { get; set; }
        public int exCode { get; set; }

        public string helpLink { get; set; }

        public string source { get; set; }

        public string exMsg { get; set; }

        public int exCmd { get; set; }

        public List<Byte> exBytes { get; set; }
    }

}
