// Example of the Zallevan.BaseCores library: what the client's start does, run against the back-end stand-in (stubs/Backend).
using System;
using System.Net;
using System.Threading;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Globals;

namespace Zallevan.Example
{
    public static class Program
    {
        /// <summary>args: httpPort merchantId userName password [walletPassword] (the stand-in's HTTP port; its TCP address comes from the merchant lookup).</summary>
        public static int Main(string[] args)
        {
            string host = "http://127.0.0.1:" + args[0] + "/";
            long merchantId = long.Parse(args[1]);
            // settings pointed at the stand-in, kept in <program folder>/CommonSetting.json
            StaticItems.CommonSetting = new CommonSetting { centerUrl = host + "api/website/valid/", baseUrl = host + "api/", apiHostUrl = host + "api/", coreUrl = host + "api/core/", marketUrl = host + "app/Kline/get_currency_data" };
            Methods.Set(StaticItems.CommonSetting, "", StaticItems.ProgramPath);
            DynamicItems.SqliteDbService.InitBaseTable();

            // first-time setup of the merchant: centre lookup, then 30000 and 30001 on the merchant's server
            var done = new ManualResetEvent(false);
            bool inited = false;
            DynamicItems.FirstInitService.MessageBoxEvent = m => { Console.WriteLine("message: " + m); done.Set(); return null; };
            DynamicItems.FirstInitService.InitSucceedEvevt = () => { inited = true; done.Set(); return null; };
            DynamicItems.FirstInitService.btnFirstInit(merchantId, args[2], args[3]);
            done.WaitOne(10000);
            if (!inited) return 1;
            var merchant = DynamicItems.MerChantDataBase.merchantData.Find(p => p.merchanId == merchantId);
            Console.WriteLine("merchant {0} saved: server {1}:{2}, permission key {3}", merchant.merchanId, merchant.ip, merchant.port, merchant.permissionPubkey);

            // the manager session: connect, login (30002), push channel (11002), heartbeats (11004)
            var ms = DynamicItems.ManagerService;
            var pushed = new ManualResetEvent(false);
            ms.MessageBoxEvent = m => { Console.WriteLine("message: " + m); pushed.Set(); return null; };
            ms.OnLogin += u => Console.WriteLine("LoginSucceed: user {0} (id {1}) of merchant {2}", u.userName, u.userId, u.merchantId);
            ms.OnPushRequest += r => { Console.WriteLine("push channel open: " + (r.ErrorID == 0)); pushed.Set(); };
            ms.OnHeartBeatWarning += () => Console.WriteLine("heartbeat answered");
            ms.OnRspError += (e, id, last) => Console.WriteLine("error reply {0}: {1}", e.ErrorID, e.ErrorMsg);
            DynamicItems.LoginingUser = new UserBaseData { merchantId = merchantId, userName = args[2], password = args[3] };
            ms.Init(merchant.ip + ":" + merchant.port, merchantId, merchant.permissionPubkey);
            ms.Connect();
            pushed.WaitOne(10000);
            if (!ms.IsLogin) return 1;
            for (int i = 0; i < 2; i++, Thread.Sleep(300)) ms.HeartBeat(ms.GetRequestId());

            // with a wallet password (args[4]): a new software wallet stored as the client stores it (bin/WalletData, and the
            // current wallet in bin/DataFactory/CoinWallet.json, which the collection service uses), created for the user
            // (30008), the supported coins (their tokens join the wallet), the coin public keys uploaded, two TRON child addresses
            if (args.Length > 4)
            {
                string words = CoinBase.GetMemoryCode(0);
                DynamicItems.HardWareWalletService.SetNewMemoric(words, args[4], true);
                DynamicItems.CurrentWallet = DynamicItems.HardWareWalletService.GetCoinWallet();
                Console.WriteLine("software wallet {0}, mnemonic: {1}", DynamicItems.CurrentWallet.WalletMasterPubKey, words);
                ms.OperateWalletInfo(new ReqSetWalletInfoFeild { userId = DynamicItems.CurrentUser.userId, walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey, walletName = "example" }, 0, "");
                ms.GetSupportContractData();
                Thread.Sleep(1000);
                ms.UpdateWalletCoinPubKeyToService();
                Thread.Sleep(1000);
                ms.OnExportChildEvent = e => Console.WriteLine("child address {0}: {1} (index {2})", e.apiCoinType, e.Address, e.addressIndex);
                var trx = DynamicItems.CurrentWallet.CoinDatas.Find(p => p.ApiCoinType == "195@195");
                for (int i = 0; i < 2; i++, Thread.Sleep(500)) ms.CreateChildPath(trx, "child" + i);
                DynamicItems.CurrentWallet.CoinDatas.FindAll(p => p.MainCoinType == "195").ForEach(p => Console.WriteLine("wallet coin {0} ({1}): main address {2}", p.ApiCoinType, p.CoinName, p.MainAddress));
            }

            // the core host: service charges (fetched on their own threads) and market quotes
            DynamicItems.CoreService.GetServiceCharge("0@0", "BTC");
            DynamicItems.CoreService.GetServiceCharge("60@60", "ETH");
            DynamicItems.CoreService.GetRealTimeMarket();
            Thread.Sleep(1000);
            DynamicItems.ServiceCharge.CoinChargeData.ForEach(p => Console.WriteLine("service charge {0}: {1}", p.apiCoinType, p.BestCharge));
            DynamicItems.RealTimeMarket.data.ForEach(p => Console.WriteLine("market {0}: {1} USD, {2} RMB, {3}%", p.name, p.close, p.close_rmb, p.rise));

            // history: a deposit the stand-in's chain sees ("chain/deposit") is pushed (21013); the client fetches the coin's
            // history (21022) into tb_zallevan_transc_record, the rows the bill export window reads for the wallet and coin
            string wallet = DynamicItems.CurrentWallet != null ? DynamicItems.CurrentWallet.WalletMasterPubKey : "zpub-example-wallet";
            new WebClient().DownloadString(host + "chain/deposit?merchantId=" + merchantId + "&walletPubKey=" + Uri.EscapeDataString(wallet) + "&apiCoinType=60@60&address=0x52908400098527886e0f7030069857d2e4169ee7&amount=1500000000000000000");
            Thread.Sleep(1000);
            DynamicItems.SqliteDbService.GetDataFormDb<GeneralTransaction>("select * from " + Methods.GetTransLogTableName(wallet, "60@60") + " a").ForEach(p => Console.WriteLine("history {0}: {1} to {2}, status {3}; bill export argument \"60@60,ETH,18,10001,{4},BillExport,-1\"", p.txId, p.amount, p.address, p.status, wallet));
            return 0;
        }
    }
}
