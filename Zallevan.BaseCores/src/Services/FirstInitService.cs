/*
 * Drives first-time setup of a merchant in four stages: fetch its base data over HTTP, connect a
 * VerifyService to the merchant's server, verify the merchant, then initialise it and save the
 * result into the merchant list. Progress is tracked as a numbered step, and stepStr gives the
 * text for each step. Setting step to a failure value (3, 6, 9 or 12) raises MessageBoxEvent with
 * that text. btnFirstInit starts the sequence, and VerifyService callbacks carry it on: OnConnect
 * moves to step 5, a verification result to 8 or 9, and an init result to 11 or 12.
 */
using System;
using System.Windows.Forms;

using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.DeEncrypt;
using Zallevan.BaseCores.Globals;

namespace Zallevan.BaseCores.Services
{
    public class FirstInitService
    {
        /// <summary>
        /// These delegates return EventHandler, but every invocation in this class ignores the
        /// result.
        /// </summary>
        public delegate EventHandler VerifyServiceStateStrEvent(string message);
        public delegate EventHandler MessageEvent(string message);
        public VerifyServiceStateStrEvent VerifyServiceStateStrChanged;
        public MessageEvent MessageBoxEvent;
        public delegate EventHandler InitEvevt();
        public InitEvevt InitSucceedEvevt;
        /// <summary>
        /// Replaced on each btnFirstInit call; the previous instance is stopped and unhooked first.
        /// </summary>
        VerifyService verifyService;
        private int _step = 0;
        private int step
        {
            get
            {
                return _step;
            }
            set
            {
                _step = value;
                // Only the failure steps raise a dialog; progress steps just change the stored
                // value.
                if (step == 3 || step == 6 || step == 9 || step == 12)//异常情况，要显示对话框 进行提醒
                {
                    MessageBoxEvent?.Invoke(stepStr);
                }
            }
        }
        /// <summary>
        /// Built from the fetched base data; it holds the password as typed, which is passed on to
        /// VerifyService.Init.
        /// </summary>
        public SetMerchantInfoRequest managerMerchantInfo;
        private string stepStr
        {
            get
            {
                // Steps 1 to 3 return fixed Chinese text, steps 4 to 15 go through
                // Methods.GetBaseMessageStr with a language command, and any other value gives an
                // empty string.
                switch (step)
                {
                    case 0:
                        return "";
                    case 1:
                        return "正在获取商户基础数据";
                    case 2:
                        return "商户基础数据获取成功";
                    case 3:
                        return "商户基础数据获取失败";
                    case 4:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnecttingService);
                    case 5:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceSucceed);
                    case 6:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceFailed);
                    case 7:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyingMerchant);
                    case 8:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantSucceed);
                    case 9:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantFailed);
                    case 10:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InittingMerchant);
                    case 11:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitMerchantSucceed);
                    case 12:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitMerchantFailed);
                    case 13:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.Loginning);
                    case 14:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginSucceed);
                    case 15:
                        return Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginFailed);
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Last result reported by VerifyService, stored whichever phase sent it.
        /// </summary>
        private VerifyOperate _verifyOperate;
        /// <summary>
        /// 商户平台初始化
        /// </summary>
        /// <param name="merchantId"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void btnFirstInit(long merchantId, string userName, string password)
        {
            step = 1;
            HttpService httpService = new HttpService();
            string message;
            // The password is AES-encrypted before the base-info request; on failure the service
            // fills message, which is shown unchanged.
            MerchantBase merchantBase = httpService.GetBaseInfomation(merchantId, userName, AesHelper.Encrypt(password), out message);
            if (merchantBase == null)
            {
                MessageBoxEvent?.Invoke(message);
                return;
            }
            // A merchant with no server ip cannot be connected, so the user is asked to pick a
            // region and the dashboard page is opened through Process.Start, which hands the URL
            // to the system's default handler.
            if (string.IsNullOrEmpty(merchantBase.ip))
            {
                MessageBoxEvent?.Invoke("未选择服务器区域，请登录官网进行选择");
                System.Diagnostics.Process.Start(StaticItems.BackManagerHost + "dashboard");
                return;
            }
            // Collects tokens, api key and server address from the base data, plus the typed
            // password, for VerifyService.Init below.
            managerMerchantInfo = new SetMerchantInfoRequest()
            {
                stoken = merchantBase.stoken,
                ctoken = merchantBase.ctoken,
                apikey = merchantBase.apiKey,
                merchanId = merchantBase.merchantId,
                mainpassword = password,
                ip = merchantBase.ip,
                port = merchantBase.port
            };
            step = 2;
            if (merchantBase == null)
            {
                step = 3;
            }
            // Stopping and detaching the previous VerifyService keeps a repeated call from getting
            // callbacks, and step changes, from the old connection.
            if (verifyService != null)
            {
                verifyService.Stop();
                verifyService.OnConnect -= new ClientEvent.OnFrontConnectedEventHandler(verifyService_OnConnect);
                verifyService.onVerifyBussinessToken -= new Commons.ClientEvent.OnVerifyBussinessToken(verifyService_onVerifyBussinessToken);
                verifyService.MessageBoxEvent -= new VerifyService.MessageEvent(verifyService_MessageBoxEvent);
            }
            verifyService = new VerifyService();
            verifyService.OnConnect += new ClientEvent.OnFrontConnectedEventHandler(verifyService_OnConnect);
            verifyService.onVerifyBussinessToken += new Commons.ClientEvent.OnVerifyBussinessToken(verifyService_onVerifyBussinessToken);
            verifyService.MessageBoxEvent += new VerifyService.MessageEvent(verifyService_MessageBoxEvent);
            // The server address is passed as "ip:port" text built from the fetched base data.
            verifyService.Init(managerMerchantInfo.ip + ":" + managerMerchantInfo.port, managerMerchantInfo.merchanId, managerMerchantInfo.stoken, managerMerchantInfo.ctoken, managerMerchantInfo.mainpassword, managerMerchantInfo.apikey);
            verifyService.Connect();
            step = 4;
        }

        private EventHandler verifyService_MessageBoxEvent(string message)
        {
            MessageBoxEvent?.Invoke(message);
            return null;
        }

        private void verifyService_onVerifyBussinessToken(VerifyOperate verifyOperate, bool init)
        {
            _verifyOperate = verifyOperate;
            // The init flag tells which phase reported: false carries the verification result,
            // true the initialisation result.
            if (init)
            {
                if (verifyOperate.initSucceed)
                {
                    MerchantInfo newMerchantInfo = Methods.CtoDParser<VerifyOperate, MerchantInfo>(verifyOperate, new MerchantInfo());
                    // Matches by merchant id: an existing entry is updated in place, otherwise the
                    // converted object is added.
                    MerchantInfo merchantInfo = DynamicItems.MerChantDataBase.merchantData.Find(p => p.merchanId == newMerchantInfo.merchanId);
                    if (merchantInfo != null)
                    {
                        merchantInfo.ctoken = newMerchantInfo.ctoken;
                        merchantInfo.stoken = newMerchantInfo.stoken;
                        merchantInfo.ip = newMerchantInfo.ip;
                        merchantInfo.port = newMerchantInfo.port;
                        // On update the stored entry's main password is blanked and the merchant
                        // is marked active.
                        merchantInfo.mainpassword = "";
                        merchantInfo.apikey = newMerchantInfo.apikey;
                        merchantInfo.permissionPubkey = verifyOperate.permissionPubKey;
                        merchantInfo.actived = true;
                    }
                    else
                    {
                        newMerchantInfo.permissionPubkey = verifyOperate.permissionPubKey;
                        DynamicItems.MerChantDataBase.merchantData.Add(newMerchantInfo);
                    }
                    DynamicItems.MerChantDataBase = DynamicItems.MerChantDataBase;
                    // Invoked without a null check, so a handler must be attached to
                    // InitSucceedEvevt before initialisation succeeds; step 11 is set only after
                    // it returns.
                    InitSucceedEvevt();
                    step = 11;
                }
                else
                {
                    step = 12;
                }
            }
            else
            {
                if (verifyOperate.verifySucceed)
                {
                    step = 8;
                    // A successful verification leads straight into initialisation on the same
                    // VerifyService.
                    verifyService.InitMerchantInfo();
                }
                else
                {
                    step = 9;
                }
            }
        }

        private void verifyService_OnConnect()
        {
            // Called by VerifyService once its connection is up; moves progress to step 5.
            step = 5;
        }
    }
}
