/*
 * Defines the client's catalog of user-facing messages. The constructor creates one BaseLanguage
 * per property from a key string and Chinese text, and the properties expose these entries grouped
 * by screen or workflow. Each key repeats its property's name exactly. LanguageInfo reads the
 * baseName of entries through StaticItems.LanguageCmd to attach English and alternate text to the
 * same keys. Most operations come as a set of four entries: two say whether a request was sent,
 * and two give the operation's outcome.
 */
using Zallevan.BaseCores.Globals;


namespace Zallevan.BaseCores.Commons
{
    public class LanguageCmd
    {

        /// <summary>
        /// Assigns every property declared below, so none is null once construction finishes. Each
        /// instance builds its own BaseLanguage objects, so two LanguageCmd instances never share
        /// entries.
        /// </summary>
        public LanguageCmd()
        {
            // LanguageInfo(true) supplies English text for these four entries and for no others.
            // LanguageInfo repeats this Chinese text as literal strings rather than reading it
            // from here, so changing a text here leaves its copy there unchanged.
            this.CanNotLeadInRepeatStr = new BaseLanguage("CanNotLeadInRepeatStr","硬件钱包已经导入，不允许新建钱包！");
            this.MemoricLeadInFailed = new BaseLanguage("MemoricLeadInFailed","助记词导入失败！");
            this.MasterKeyLeadInFailed =new BaseLanguage("MasterKeyLeadInFailed","主私钥导入失败！");
            // The Chinese text says the hardware wallet has not been imported yet, while
            // LanguageInfo's English form for the same key asks the user to init the wallet first.
            this.WalletHasNotInit =new BaseLanguage("WalletHasNotInit","硬件钱包尚未导入！");

            // Confirmation question shown before the client exits, asking whether to quit.
            this.ConfirmCloseMainForm = new BaseLanguage("ConfirmCloseMainForm", "是否确定退出客户端？");
            // Server status texts: initialization in progress, succeeded or failed; then
            // connecting, not connected, and connection failed or succeeded; and a general
            // network-error text that asks the user to retry later.
            this.InittingService = new BaseLanguage("InittingService", "服务器正在初始化");
            this.InitServiceSucceed = new BaseLanguage("InitServiceSucceed", "服务器初始化成功");
            this.InitServiceFailed = new BaseLanguage("InitServiceFailed", "服务器初始化失败");
            this.ConnecttingService = new BaseLanguage("ConnecttingService", "正在连接服务器");
            this.UnconnectService = new BaseLanguage("UnconnectService", "服务器未连接");
            this.ConnectServiceFailed = new BaseLanguage("ConnectServiceFailed", "服务器连接失败");
            this.ConnectServiceSucceed = new BaseLanguage("ConnectServiceSucceed", "服务器连接成功");
            this.ServiceExceptionAndTryLater = new BaseLanguage("ServiceExceptionAndTryLater", "网络异常，请稍后重试");

            // For the connect request, only the sent case has an entry; this class has no
            // request-failed counterpart for it.
            this.ConnectServiceRequestSucceed = new BaseLanguage("ConnectServiceRequestSucceed", "服务器连接请求发送成功");

            // Merchant verification texts: success, failure and in progress, plus whether the
            // verification request could be sent.
            this.VerifyMerchantSucceed = new BaseLanguage("VerifyMerchantSucceed", "商户信息验证通过");
            this.VerifyMerchantFailed = new BaseLanguage("VerifyMerchantFailed", "网关信息验证失败");
            this.VerifyingMerchant = new BaseLanguage("VerifyingMerchant", "正在验证商户信息");
            this.VerifyMerchantRequestFailed = new BaseLanguage("VerifyMerchantRequestFailed", "商户信息验证请求发送失败");
            this.VerifyMerchantRequestSucceed = new BaseLanguage("VerifyMerchantRequestSucceed", "网关信息验证请求发送成功");

            // Input checks for the landing form: all fields must be filled in, and the IP, port
            // and merchant number can each be rejected as invalid.
            this.CompleteTheInfo = new BaseLanguage("CompleteTheInfo", "请将信息填写完整");
            this.WrongIP = new BaseLanguage("WrongIP", "IP地址不合法");
            this.WrongPort = new BaseLanguage("WrongPort", "端口号不合法");
            this.WrongMerchantId = new BaseLanguage("WrongMerchantId", "商户号不合法");
            // The text states the password rule as 8 to 24 characters combining upper and lower
            // case letters and digits. The key keeps the name Pwd824QqNumber.
            this.Pwd824QqNumber = new BaseLanguage("Pwd824QqNumber", "密码必须是8-24位大小写字母和数字的组合");
            // Asks for merchant verification before the hardware steps. The next four entries
            // report the hardware connection as not connected, connecting, connected or failed.
            this.VerifyMerchantFirst = new BaseLanguage("VerifyMerchantFirst", "请先进行商户信息验证");
            this.UnConnectHardWare = new BaseLanguage("UnConnectHardWare", "硬件未连接");
            this.ConnecttingHardWare = new BaseLanguage("ConnecttingHardWare", "硬件连接中");
            this.ConnectHardWareSucceed = new BaseLanguage("ConnectHardWareSucceed", "硬件连接成功");
            this.ConnectHardWareFailed = new BaseLanguage("ConnectHardWareFailed", "硬件连接失败");

            // Covers hardware not initialized, import of the hardware wallet manager, merchant
            // initialization and login progress. The login request pair is assigned later in the
            // constructor but is declared in this same region below.
            this.UnInitHardWare = new BaseLanguage("UnInitHardWare", "硬件未初始化");
            this.HareWareManagerLeadSucceed = new BaseLanguage("HareWareManagerLeadSucceed", "硬件钱包管理器导入成功");
            this.HareWareManagerLeadFailed = new BaseLanguage("HareWareManagerLeadFailed", "硬件钱包管理器导入失败");
            this.InittingMerchant = new BaseLanguage("InittingMerchant", "正在初始化商户信息");
            this.InitMerchantSucceed = new BaseLanguage("InitMerchantSucceed", "商户信息初始化成功");
            this.InitMerchantFailed = new BaseLanguage("InitMerchantFailed", "商户信息初始化失败");
            this.Loginning = new BaseLanguage("Loginning", "正在登录");
            this.LoginSucceed = new BaseLanguage("LoginSucceed", "登录成功");
            this.LoginFailed = new BaseLanguage("LoginFailed", "登录失败");

            // These two properties have internal setters, so code outside this assembly can read
            // them but cannot replace them.
            this.InitMerchantRequestFailed = new BaseLanguage("InitMerchantRequestFailed", "初始化商户信息请求发送失败");
            this.InitMerchantRequestSucceed = new BaseLanguage("InitMerchantRequestSucceed", "初始化商户信息请求发送成功");

            // Login is a plain label meaning log in, not a status text. WorryMerOrNoLeadMer tells
            // the user that the merchant number is wrong or that this merchant's information has
            // not been imported.
            this.Login = new BaseLanguage("Login", "登录");
            this.WorryMerOrNoLeadMer = new BaseLanguage("WorryMerOrNoLeadMer", "商户号错误或未导入该商户信息");
            this.LoginRequestFailed = new BaseLanguage("LoginRequestFailed", "登录请求发送失败");
            this.LoginRequestSucceed = new BaseLanguage("LoginRequestSucceed", "登录请求发送成功");

            // Prompt is a generic dialog title word and is declared in the userManage region.
            this.Prompt = new BaseLanguage("Prompt", "提示");
            // In each four-entry set, the RequestSucceed and RequestFailed texts only say whether
            // the request was sent, while the plain Succeed and Failed texts report the outcome.
            // For example, showing AddOrAlterUserInfoRequestSucceed does not confirm that the
            // operator record changed.
            this.AddOrAlterUserInfoRequestFailed = new BaseLanguage("AddOrAlterUserInfoRequestFailed", "新增或修改操作员信息请求发送失败");
            this.AddOrAlterUserInfoRequestSucceed = new BaseLanguage("AddOrAlterUserInfoRequestSucceed", "新增或修改操作员信息请求发送成功");
            this.AddOrAlterUserInfoFailed = new BaseLanguage("AddOrAlterUserInfoFailed", "新增或修改操作员信息失败");
            this.AddOrAlterUserInfoSucceed = new BaseLanguage("AddOrAlterUserInfoSucceed", "新增或修改操作员信息成功");

            // Query of the operator list. The following sets cover one operator's details, then
            // permission info, then a change of operator status.
            this.QueryUserInfoRequestSucceed = new BaseLanguage("QueryUserInfoRequestSucceed", "查询员工信息请求发送成功");
            this.QueryUserInfoRequestFailed = new BaseLanguage("QueryUserInfoRequestFailed", "查询员工信息请求发送失败");
            this.QueryUserInfoSucceed = new BaseLanguage("QueryUserInfoSucceed", "查询员工信息成功");
            this.QueryUserInfoFailed = new BaseLanguage("QueryUserInfoFailed", "查询员工信息失败");

            // The text speaks of one operator's detailed information, as distinct from the list
            // query just above.
            this.QueryUserDetailsRequestSucceed = new BaseLanguage("QueryUserDetailsRequestSucceed", "查询员工详细信息请求发送成功");
            this.QueryUserDetailsRequestFailed = new BaseLanguage("QueryUserDetailsRequestFailed", "查询员工详细信息请求发送失败");
            this.QueryUserDetailsSucceed = new BaseLanguage("QueryUserDetailsSucceed", "查询员工详细信息成功");
            this.QueryUserDetailsFailed = new BaseLanguage("QueryUserDetailsFailed", "查询员工详细信息失败");

            this.QueryPermissionInfoRequestSucceed = new BaseLanguage("QueryPermissionInfoRequestSucceed", "查询操作权限信息请求发送成功");
            this.QueryPermissionInfoRequestFailed = new BaseLanguage("QueryPermissionInfoRequestFailed", "查询操作权限信息请求发送失败");
            this.QueryPermissionInfoSucceed = new BaseLanguage("QueryPermissionInfoSucceed", "查询操作权限信息成功");
            this.QueryPermissionInfoFailed = new BaseLanguage("QueryPermissionInfoFailed", "查询操作权限信息失败");

            this.AlterUserStatusRequestSucceed = new BaseLanguage("AlterUserStatusRequestSucceed", "修改员工状态请求发送成功");
            this.AlterUserStatusRequestFailed = new BaseLanguage("AlterUserStatusRequestFailed", "修改员工状态请求发送失败");
            this.AlterUserStatusSucceed = new BaseLanguage("AlterUserStatusSucceed", "修改员工状态成功");
            this.AlterUserStatusFailed = new BaseLanguage("AlterUserStatusFailed", "修改员工状态失败");

            // Wallet management: OperateWallet covers adding or modifying wallet information. It
            // is followed by queries of the wallet list, of one wallet's details and of one
            // wallet's balance.
            this.OperateWalletRequestSucceed = new BaseLanguage("OperateWalletRequestSucceed", "新增或修改钱包信息请求发送成功");
            this.OperateWalletRequestFailed = new BaseLanguage("OperateWalletRequestFailed", "新增或修改钱包信息请求发送失败");
            this.OperateWalletSucceed = new BaseLanguage("OperateWalletSucceed", "新增或修改钱包信息成功");
            this.OperateWalletFailed = new BaseLanguage("OperateWalletFailed", "新增或修改钱包信息失败");

            this.QueryWalletInfoRequestSucceed = new BaseLanguage("QueryWalletInfoRequestSucceed", "查询钱包信息请求发送成功");
            this.QueryWalletInfoRequestFailed = new BaseLanguage("QueryWalletInfoRequestFailed", "查询钱包信息请求发送失败");
            this.QueryWalletInfoSucceed = new BaseLanguage("QueryWalletInfoSucceed", "查询钱包信息成功");
            this.QueryWalletInfoFailed = new BaseLanguage("QueryWalletInfoFailed", "查询钱包信息失败");

            this.QueryWalletDetailsRequestSucceed = new BaseLanguage("QueryWalletDetailsRequestSucceed", "查询单钱包详细信息请求发送成功");
            this.QueryWalletDetailsRequestFailed = new BaseLanguage("QueryWalletDetailsRequestFailed", "查询单钱包详细信息请求发送失败");
            this.QueryWalletDetailsSucceed = new BaseLanguage("QueryWalletDetailsSucceed", "查询单钱包详细信息成功");
            this.QueryWalletDetailsFailed = new BaseLanguage("QueryWalletDetailsFailed", "查询单钱包详细信息失败");

            this.QueryWalletBalanceRequestSucceed = new BaseLanguage("QueryWalletBalanceRequestSucceed", "查询单钱包资金信息请求发送成功");
            this.QueryWalletBalanceRequestFailed = new BaseLanguage("QueryWalletBalanceRequestFailed", "查询单钱包资金信息请求发送失败");
            this.QueryWalletBalanceSucceed = new BaseLanguage("QueryWalletBalanceSucceed", "查询单钱包资金信息成功");
            this.QueryWalletBalanceFailed = new BaseLanguage("QueryWalletBalanceFailed", "查询单钱包资金信息失败");

            // Change of a wallet's binding relationship.
            this.WalletBindRequestSucceed = new BaseLanguage("WalletBindRequestSucceed", "钱包绑定关系修改请求发送成功");
            this.WalletBindRequestFailed = new BaseLanguage("WalletBindRequestFailed", "钱包绑定关系修改请求发送失败");
            this.WalletBindSucceed = new BaseLanguage("WalletBindSucceed", "钱包绑定关系修改成功");
            this.WalletBindFailed = new BaseLanguage("WalletBindFailed", "钱包绑定关系修改失败");

            // Query of supported coin types; all four of these properties have internal setters.
            this.QuerySupportCoinsRequestSucceed = new BaseLanguage("QuerySupportCoinsRequestSucceed", "查询支持币种请求发送成功");
            this.QuerySupportCoinsRequestFailed = new BaseLanguage("QuerySupportCoinsRequestFailed", "查询支持币种请求发送失败");
            this.QuerySupportCoinsSucceed = new BaseLanguage("QuerySupportCoinsSucceed", "查询支持币种成功");
            this.QuerySupportCoinsFailed = new BaseLanguage("QuerySupportCoinsFailed", "查询支持币种失败");

            // Form checks for email, matching password entries and phone number, followed by the
            // four password-change texts.
            this.WrongEmail = new BaseLanguage("WrongEmail", "邮箱有误");
            this.PasswordIsNotSame = new BaseLanguage("PasswordIsNotSame", "密码不一致");
            this.WrongPhoneNumber = new BaseLanguage("WrongPhoneNumber", "非法的手机号");
            this.AlterPasswordRequestSucceed = new BaseLanguage("AlterPasswordRequestSucceed", "修改密码请求发送成功");
            this.AlterPasswordRequestFailed = new BaseLanguage("AlterPasswordRequestFailed", "修改密码请求发送失败");
            this.AlterPasswordSucceed = new BaseLanguage("AlterPasswordSucceed", "密码修改成功");
            this.AlterPasswordFailed = new BaseLanguage("AlterPasswordFailed", "密码修改失败");
        }

        #region hardwallet
        /// <summary>
        /// LanguageInfo(true) reads this property for its key, so renaming or removing it breaks
        /// that constructor at compile time.
        /// </summary>
        public BaseLanguage CanNotLeadInRepeatStr { get; set; }

        public BaseLanguage MemoricLeadInFailed { get; set; }

        public BaseLanguage MasterKeyLeadInFailed { get; set; }

        public BaseLanguage WalletHasNotInit { get; set; }

        #endregion
        
        #region MainForm

        public BaseLanguage ConfirmCloseMainForm { get; set; }

        #endregion

        #region Service

        public BaseLanguage InittingService { get; set; }

        public BaseLanguage InitServiceSucceed { get; set; }

        public BaseLanguage InitServiceFailed { get; set; }

        public BaseLanguage ConnecttingService { get; set; }

        public BaseLanguage UnconnectService { get; set; }

        public BaseLanguage ConnectServiceFailed { get; set; }

        public BaseLanguage ConnectServiceSucceed { get; set; }

        /// <summary>
        /// A general network error text that is not tied to any one operation.
        /// </summary>
        public BaseLanguage ServiceExceptionAndTryLater { get; set; }

        #endregion

        #region ConnectService

        public BaseLanguage ConnectServiceRequestSucceed { get; set; }

        #endregion

        #region VerifyMerchant

        public BaseLanguage VerifyMerchantSucceed { get; set; }

        public BaseLanguage VerifyMerchantFailed { get; set; }

        public BaseLanguage VerifyingMerchant { get; set; }

        public BaseLanguage VerifyMerchantRequestFailed { get; set; }

        public BaseLanguage VerifyMerchantRequestSucceed { get; set; }

        #endregion

        #region Landing

        public BaseLanguage CompleteTheInfo { get; set; }

        public BaseLanguage WrongIP { get; set; }

        public BaseLanguage WrongPort { get; set; }

        public BaseLanguage WrongMerchantId { get; set; }

        public BaseLanguage Pwd824QqNumber { get; set; }

        #endregion

        #region InitHareWare

        /// <summary>
        /// Declared in the InitHareWare region, although its text concerns merchant verification.
        /// </summary>
        public BaseLanguage VerifyMerchantFirst { get; set; }

        public BaseLanguage UnConnectHardWare { get; set; }

        public BaseLanguage ConnecttingHardWare { get; set; }

        public BaseLanguage ConnectHardWareSucceed { get; set; }

        public BaseLanguage ConnectHardWareFailed { get; set; }

        public BaseLanguage UnInitHardWare { get; set; }

        public BaseLanguage HareWareManagerLeadSucceed { get; set; }

        public BaseLanguage HareWareManagerLeadFailed { get; set; }

        public BaseLanguage InittingMerchant { get; set; }

        public BaseLanguage InitMerchantSucceed { get; set; }

        public BaseLanguage InitMerchantFailed { get; set; }

        /// <summary>
        /// Loginning is the in-progress login text. LoginRequestFailed and LoginRequestSucceed
        /// below are assigned next to the Login label, later in the constructor.
        /// </summary>
        public BaseLanguage Loginning { get; set; }

        public BaseLanguage LoginSucceed { get; set; }

        public BaseLanguage LoginRequestFailed { get; set; }

        public BaseLanguage LoginRequestSucceed { get; set; }

        public BaseLanguage LoginFailed { get; set; }

        #endregion

        #region InitMerchant

        /// <summary>
        /// The setter is internal, so only code in this assembly can replace the entry, unlike the
        /// public setters elsewhere in this class.
        /// </summary>
        public BaseLanguage InitMerchantRequestFailed { get; internal set; }

        public BaseLanguage InitMerchantRequestSucceed { get; internal set; }

        #endregion

        #region Login

        public BaseLanguage Login { get; set; }

        #endregion

        #region LoginConfirm

        public BaseLanguage WorryMerOrNoLeadMer { get; set; }

        #endregion

        #region userManage

        public BaseLanguage Prompt { get; set; }

        public BaseLanguage AddOrAlterUserInfoRequestFailed { get; set; }

        public BaseLanguage AddOrAlterUserInfoRequestSucceed { get; set; }

        public BaseLanguage AddOrAlterUserInfoFailed { get; set; }

        public BaseLanguage AddOrAlterUserInfoSucceed { get; set; }

        public BaseLanguage QueryUserInfoRequestSucceed { get; set; }

        public BaseLanguage QueryUserInfoRequestFailed { get; set; }

        public BaseLanguage QueryUserInfoSucceed { get; set; }

        public BaseLanguage QueryUserInfoFailed { get; set; }

        /// <summary>
        /// Declared with Succeed and Failed before the request pair, the reverse of the
        /// constructor's order; declaration order has no effect on behavior.
        /// </summary>
        public BaseLanguage QueryUserDetailsSucceed { get; set; }

        public BaseLanguage QueryUserDetailsFailed { get; set; }

        public BaseLanguage QueryUserDetailsRequestSucceed { get; set; }

        public BaseLanguage QueryUserDetailsRequestFailed { get; set; }

        public BaseLanguage QueryPermissionInfoRequestSucceed { get; set; }

        public BaseLanguage QueryPermissionInfoRequestFailed { get; set; }

        public BaseLanguage QueryPermissionInfoSucceed { get; set; }

        public BaseLanguage QueryPermissionInfoFailed { get; set; }

        public BaseLanguage AlterUserStatusRequestSucceed { get; set; }

        public BaseLanguage AlterUserStatusRequestFailed { get; set; }

        public BaseLanguage AlterUserStatusSucceed { get; set; }

        public BaseLanguage AlterUserStatusFailed { get; set; }

        #endregion

        #region walletManage

        /// <summary>
        /// Like most properties here, this one has a public setter, so any code can swap in another
        /// entry. Readers that go through StaticItems.LanguageCmd, as LanguageInfo does, then see
        /// the replacement.
        /// </summary>
        public BaseLanguage OperateWalletRequestSucceed { get; set; }

        public BaseLanguage OperateWalletRequestFailed { get; set; }

        public BaseLanguage OperateWalletSucceed { get; set; }

        public BaseLanguage OperateWalletFailed { get; set; }

        public BaseLanguage QueryWalletInfoRequestSucceed { get; set; }

        public BaseLanguage QueryWalletInfoRequestFailed { get; set; }

        public BaseLanguage QueryWalletInfoSucceed { get; set; }

        public BaseLanguage QueryWalletInfoFailed { get; set; }

        public BaseLanguage QueryWalletDetailsRequestSucceed { get; set; }

        public BaseLanguage QueryWalletDetailsRequestFailed { get; set; }

        public BaseLanguage QueryWalletDetailsSucceed { get; set; }

        public BaseLanguage QueryWalletDetailsFailed { get; set; }

        public BaseLanguage QueryWalletBalanceRequestSucceed { get; set; }

        public BaseLanguage QueryWalletBalanceRequestFailed { get; set; }

        public BaseLanguage QueryWalletBalanceSucceed { get; set; }

        public BaseLanguage QueryWalletBalanceFailed { get; set; }

        public BaseLanguage WalletBindRequestSucceed { get; set; }

        public BaseLanguage WalletBindRequestFailed { get; set; }

        public BaseLanguage WalletBindSucceed { get; set; }

        public BaseLanguage WalletBindFailed { get; set; }

        /// <summary>
        /// Internal setter, matching the other QuerySupportCoins entries and the InitMerchant
        /// request pair.
        /// </summary>
        public BaseLanguage QuerySupportCoinsRequestSucceed { get; internal set; }

        public BaseLanguage QuerySupportCoinsRequestFailed { get; internal set; }

        public BaseLanguage QuerySupportCoinsSucceed { get; internal set; }


        public BaseLanguage QuerySupportCoinsFailed { get; internal set; }

        /// <summary>
        /// Declared in the walletManage region together with the password-change texts below.
        /// </summary>
        public BaseLanguage WrongEmail { get; set; }

        public BaseLanguage PasswordIsNotSame { get; set; }

        public BaseLanguage WrongPhoneNumber { get; set; }

        public BaseLanguage AlterPasswordRequestSucceed { get; set; }

        public BaseLanguage AlterPasswordRequestFailed { get; set; }

        public BaseLanguage AlterPasswordSucceed { get; set; }

        public BaseLanguage AlterPasswordFailed { get; set; }

        #endregion
    }
}
