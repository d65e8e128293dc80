/*
 * Defines the JSON messages exchanged with a hardware wallet over a serial port. Every request
 * derives from HardWareBaseRequest, whose cmd is computed from the runtime class name, so the
 * subclass name itself is the command the device sees. The parameterless requests carry nothing
 * but cmd and request_id. Each response carries status, content and the request_id of the request
 * it answers, which lets a caller pair replies with requests.
 */
using System.Collections.Generic;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 硬件钱包串口请求（JSON），request_id由BaseHardWareService.GetRequestId给出；cmd为请求类名，设备据此区分请求
    /// </summary>
    public class HardWareBaseRequest
    {
        /// <summary>
        /// Read-only and computed, so renaming a request class changes the command sent. Example: a
        /// GetWalletInfoRequest sends cmd "GetWalletInfoRequest".
        /// </summary>
        public string cmd { get { return GetType().Name; } }
        public int request_id { get; set; }
    }

    /// <summary>
    /// 硬件钱包应答：status为0表示成功，content为内容（可能是JSON）
    /// </summary>
    public class HardWareBaseResponse
    {
        public int status { get; set; }
        public string content { get; set; }
        /// <summary>
        /// Equals the request_id of the request being answered.
        /// </summary>
        public int request_id { get; set; }
    }

    /// <summary>
    /// These requests carry no arguments; the device tells them apart by cmd alone.
    /// </summary>
    public class GetWalletInfoRequest : HardWareBaseRequest { }
    public class GetDeviceGuidRequest : HardWareBaseRequest { }
    public class GetMasterPubKeyRequest : HardWareBaseRequest { }
    public class GetMerchantInfoRequest : HardWareBaseRequest { }
    public class GetSupportCoinRequest : HardWareBaseRequest { }
    public class GetGateWayInfoRequest : HardWareBaseRequest { }
    public class DeblockRequest : HardWareBaseRequest { }
    public class LockRequest : HardWareBaseRequest { }

    public class SetDeviceGuidRequest : HardWareBaseRequest
    {
        public string guid { get; set; }
    }

    /// <summary>
    /// 商户信息，写入硬件并从content读回
    /// </summary>
    public class SetMerchantInfoRequest : HardWareBaseRequest
    {
        /// <summary>
        /// Property names become the JSON keys, so renaming any of them changes the message the
        /// device receives.
        /// </summary>
        public long merchanId { get; set; }
        public string stoken { get; set; }
        public string ctoken { get; set; }
        public string apikey { get; set; }
        public string mainpassword { get; set; }
        public string ip { get; set; }
        public string port { get; set; }
    }

    public class SetGateWayInfoRequest : HardWareBaseRequest
    {
        public long merchanId { get; set; }
        public long userId { get; set; }
        public string ip { get; set; }
        public string port { get; set; }
        public string sign_pubkey { get; set; }
    }

    /// <summary>
    /// 提币限额，限额停用时为"0"
    /// </summary>
    public class SetApplyLimitRequest : HardWareBaseRequest
    {
        public string coin { get; set; }
        public string singlelimit { get; set; }
        public string daylimit { get; set; }
    }

    public class GetCoinPubKeyRequest : HardWareBaseRequest
    {
        public int cointype { get; set; }
    }

    /// <summary>
    /// path为地址序号的十进制文本
    /// </summary>
    public class GetAddressPrivKey : HardWareBaseRequest
    {
        public int cointype { get; set; }
        public string password { get; set; }
        /// <summary>
        /// Example: address index 5 is sent as "5".
        /// </summary>
        public string path { get; set; }
        public int prefix { get; set; }
    }

    public class SignTransactionRequest : HardWareBaseRequest
    {
        public int cointype { get; set; }
        public string coin { get; set; }
        public string signtx { get; set; }
        public string password { get; set; }
        /// <summary>
        /// Unlike GetAddressPrivKey.path, this is a list of numeric indices rather than one decimal
        /// text.
        /// </summary>
        public List<long> path { get; set; }
        public int tradetype { get; set; }
        public string reserved { get; set; }
        public int prefix { get; set; }
    }

    public class SetMemoricRequest : HardWareBaseRequest
    {
        public string password { get; set; }
        public string mnemonic { get; set; }
        public string updatepassword { get; set; }
    }

    public class SetMasterKeyRequest : HardWareBaseRequest
    {
        public string password { get; set; }
        public string privkey { get; set; }
        public string updatepassword { get; set; }
    }

    public class ReSetPassWordRequest : HardWareBaseRequest
    {
        public string oldpassword { get; set; }
        public string newpassword { get; set; }
    }

    /// <summary>
    /// type：1校验更新密码，0校验普通密码
    /// </summary>
    public class VerfiyPassWordRequest : HardWareBaseRequest
    {
        public string password { get; set; }
        public int type { get; set; }
    }

    public class UpdateWalletRequest : HardWareBaseRequest
    {
        public string password { get; set; }
        public int type { get; set; }
    }
}
