/*
 * Declares plain configuration holders for a server connection (name, IP, port and version, plus
 * merchant id and token fields), and a class that hosts the delegate types used for client
 * callbacks. WalletManagerConfig and ClientConfig carry the same connection fields, with
 * ClientConfig adding ApiKey, and both start Version at 0. ClientEvent itself holds no state:
 * handlers are typed by its nested delegates, which cover path creation, login and logout
 * responses, errors, pushes, serializer errors, merchant token verification, connection and
 * heartbeat warnings.
 */
using System;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// Has only an empty constructor and no members.
    /// </summary>
    public class WalletManagerBaseInfo
    {
        public WalletManagerBaseInfo()
        { }


    }

    public class WalletManagerConfig
    {
        public WalletManagerConfig()
        {
            Version = 0;
        }

        /// <summary>
        /// 连接对象名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public int Version { get; set; }

        public long MerchanId { get; set; }

        public string Stoken { get; set; }

        public string Ctoken { get; set; }

        public string FirstInitPwd { get; set; }
    }

    /// <summary>
    /// Has the same fields as WalletManagerConfig plus ApiKey. The merchant id is named MerchantId
    /// here but MerchanId in WalletManagerConfig, so any mapping between the two by property name
    /// has to handle that pair explicitly.
    /// </summary>
    public class ClientConfig
    {
        public ClientConfig()
        {
            Version = 0;
        }

        /// <summary>
        /// 连接对象名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 版本号
        /// </summary>
        public int Version { get; set; }

        public long MerchantId { get; set; }

        public string Stoken { get; set; }

        public string Ctoken { get; set; }

        public string FirstInitPwd { get; set; }

        public string ApiKey { get; set; }
    }

    /// <summary>
    /// Declares nested delegate types only, with no events or fields. Code refers to them as, for
    /// example, ClientEvent.OnRspErrorEventHandler.
    /// </summary>
    public class ClientEvent
    {
        public ClientEvent()
        { }
        /// <summary>句柄关闭时发生
        /// </summary>
        public delegate void OnFrontDisconnectedEventHandler(int nReason);
        /// <summary>
        /// 响应-创建下级路径
        /// </summary>
        /// <param name="pRspPathData"></param>
        public delegate void OnRspCreateChildPathEventHandler(Zallevan.BaseCores.Entitys.Response.RspPathData pRspPathData);
        /// <summary>
        /// 响应-创建主路径
        /// </summary>
        /// <param name="pRspPathData"></param>
        public delegate void OnRspCreateRootPathEventHandler(Zallevan.BaseCores.Entitys.Response.RspPathData pRspPathData);
        /// <summary>
        /// 客户端错误请求响应
        /// </summary>
        public delegate void OnRspErrorEventHandler(Zallevan.BaseCores.Entitys.Response.CommonInfoFeild pRspInfo, int nRequestID, bool bIsLast);
        /// <summary>
        /// 推送请求响应
        /// </summary>
        /// <param name="pRspInfo"></param>
        public delegate void OnRspPushRquestEventHandler(Zallevan.BaseCores.Entitys.Response.CommonInfoFeild pRspInfo);
        /// <summary>
        /// 响应-用户登录
        /// </summary>
        /// <param name="pRspInfo"></param>
        public delegate void OnRspUserLoginEventHandler(Zallevan.BaseCores.Entitys.Response.RspLoginUser pRspInfo);
        /// <summary>
        /// 响应-用户登出
        /// </summary>
        /// <param name="pRspInfo"></param>
        public delegate void OnRspUserLoginOutEventHandler(Zallevan.BaseCores.Entitys.Response.CommonInfoFeild pRspInfo);
        /// <summary>序列化错误
        /// </summary>
        /// <param name="serializerError">序列化错误信息</param>
        public delegate void OnSerializerErrorEventHandler(SerializerError serializerError);
        ///商户登录
        public delegate void OnVerifyBussinessToken(VerifyOperate verifyOperate, Boolean init);



        /// <summary>
        /// This delegate and the heartbeat warning delegate below take no arguments, so their
        /// handlers receive no details about the connection or the warning.
        /// </summary>
        public delegate void OnFrontConnectedEventHandler();

        public delegate void OnHeartBeatWarningEventHandler();



    }
}
