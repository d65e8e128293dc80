using System.Collections.Generic;
using Zallevan.BaseCores.Commons;

namespace Zallevan.BaseCores.Interfaces
{
    /// <summary>
    ///  硬件Service 基类
    /// </summary>
    public interface IBasesHardWareSercive
    {
        /// <summary>
        /// 初始化和设置硬件端口
        /// </summary>
        /// <param name="serialName">串口名称</param>
        void InitHardWareService(string serialName);


        /// <summary>
        /// 验证是否是硬件钱包
        /// </summary>
        bool VerfiyIsHardWareWallet();

        /// <summary>
        /// 设置登录来源  
        /// </summary>
        /// <param name="Guid">设备标识</param>
        bool SetDeviceGuid(string Guid);


        /// <summary>
        /// 获取登录来源  
        /// </summary>
        string GetDeviceGuid();


        /// <summary>
        /// 获取起始偏移
        /// </summary>
        int GetRequestId(bool next = true);
    }

    /// <summary>
    /// 硬件钱包管理接口 
    /// </summary>
    public interface IHardWareManagerService : IBasesHardWareSercive
    {
        /// <summary>
        /// 设置应用Manager UI登录的Mechant 网关信息 
        /// </summary>
        bool SetManagerMerchantInfo(string ip, string port,string stoken, string ctoken, long merchantId, string mainpassword, string apikey);

        /// <summary>
        /// 获取灌装主钱包的网关请求参数值 
        /// </summary>
        SetMerchantInfoRequest GetManagerMerchantInfo();
    }

    
    /// <summary>
    /// 硬件钱包接口 
    /// </summary>
    public interface IHardWareWalletService : IBasesHardWareSercive
    {
        /// <summary>
        /// 解锁硬件钱包
        /// </summary>
        bool DblockHardWareWallet();

        /// <summary>
        /// 锁定硬件钱包
        /// </summary>
        bool LockHardWareWallet();

        /// <summary>
        /// 获取灌装主钱包的网关请求参数值 
        /// </summary>
        SetGateWayInfoRequest GetHardWareGateWayUserInfo();


        /// <summary>
        /// 签名交易
        /// </summary>
        string SignatureTransaction(
            string tx,                                  // 交易数据 Hex字符串
            string password,                          // 密码
            List<long> addressIndexs,                   // 地址序号集合
            string apiCoinType,                         // BGS币种编码
            string reserved = "",                        // 保留字段 目前应用于EOS
            int transtype = 0,                            // 申请应用于钱包服务日志中的枚举字段
            string signapply = ""                      // 根据交易路径指数集合编排的请求交易签名值  在交易由钱包服务生成时 第二次请求签名主动附及的签名值
            );

        /// <summary>
        /// 获取钱包对应币种的公钥
        /// </summary>
        /// <param name="apiCoinType">币种编码</param>
        string GetCoinPubKey(string apiCoinType);

        /// <summary>
        /// 获取硬件钱包所选树支持的货币列表
        /// </summary>
        List<string> GetSupportCoins();

        /// <summary>
        ///  设置助记词
        /// </summary>
        bool SetNewMemoric(string memoric, string password, bool force = false);

        /// <summary>
        ///  设置助MasterKey
        /// </summary>
        bool SetNewMasteKey(string masterKey, string password, bool force = false);


        /// <summary>
        /// 设置解锁密码
        /// </summary>
        bool ResetPassWord(string oldPwd, string newPwd, bool updatePwd);

        /// <summary>
        /// 验证解锁密码
        /// </summary>
        bool VerifyPassWord(string passWord, bool updatePwd);

        /// <summary>
        /// 获取钱包总节点公钥（BTC）
        /// </summary>
        string GetMasterPubKey();

        /// <summary>
        /// 保存钱包设置信息
        /// </summary>
        bool UpdateWallet(string password, bool updatePwd);


        /// <summary>
        /// 是否已经设置了Key
        /// </summary>
        bool VerifyHasKey();


        /// <summary>
        /// 获取币种地址私钥
        /// </summary>
        /// <param name="apiCoinType">币种编码</param>
        /// <param name="addressIndex">地址序号</param>
        /// <param name="password">密码</param>
        string GetCoinPrivk(string apiCoinType, long addressIndex, string password);


        /// <summary>
        /// 获取钱包信息
        /// </summary>
        CoinWallet GetCoinWallet();

        /// <summary>
        /// 清除钱包信息
        /// </summary>
        bool DropWallet();
    }
}
