/*
 * Command-line host for the collection service. It parses one comma-separated argument, stores the
 * API host and login user, and routes service logs and messages to the console. It then starts the
 * manager session, the HTTP service, the TCP server and the collection service. Main then polls
 * the force-quit flag once a second.
 */
using System;
using System.Linq;
using System.Threading;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Globals;
using Zallevan.Finance.BaseCores.Services;

namespace Zallevan.Finance.BaseCores
{
    /// <summary>
    /// 归集服务启动，参数："后台ip:端口,接口主机,商户号,用户名,登录密码,钱包密码,本地端口"
    /// 钱包为本机已保存的当前钱包；日志与服务状态写到标准输出，强制退出时结束
    /// </summary>
    public static class Program
    {
        private static AutoFinanceTcpServer tcpServer;

        public static void Main(string[] args)
        {
            string[] values = args.Length > 0 ? args[0].Split(',') : new string[0];
            if (values.Length < 7)
            {
                Console.WriteLine("usage: Zallevan.Finance.BaseCores.Services.exe \"ip:port,apiHost,merchantId,userName,loginPassword,walletPassword,localPort\"");
                return;
            }
            Start(values);
            while (!DynamicItems.GetForceQuit()) Thread.Sleep(1000);
            Console.WriteLine("ForceQuit");
        }

        public static void Start(string[] values)
        {
            // Base tables are created before any service touches the database.
            DynamicItems.SqliteDbService.InitBaseTable();
            // Overrides the shared API host, which every later call reads through
            // StaticItems.CommonSetting.
            StaticItems.CommonSetting.apiHostUrl = values[1];
            DynamicItems.LoginingUser = new UserBaseData { merchantId = Convert.ToInt64(values[2]), userName = values[3], password = values[4] };

            AutoFinanceService service = AutoFinanceGlobals.AutoFinanceService;
            service.AfterItemValueChanged = (item, type) =>
            {
                // Last() throws if transLogs is empty when this event fires.
                if (type == PublicItemType.FlushFileLogToUI) Console.WriteLine(service.transLogs.Last() + Environment.NewLine);
                return null;
            };
            // The wallet password is set before the service starts below.
            service.SetPassword(values[5]);
            AutoFinanceManagerService manager = AutoFinanceGlobals.AutoFinanceManagerService;
            manager.BaseServiceStateStrChanged = message => { Console.WriteLine(message); return null; };
            manager.MessageBoxEvent = (message, frmType, messageType) => { Console.WriteLine(message); return null; };
            // An empty string is passed as the permission key.
            manager.Init(values[0], Convert.ToInt64(values[2]), "");
            AutoFinanceGlobals.AutoFinanceHttpService.Start(values[1]);
            tcpServer = new AutoFinanceTcpServer();
            // Convert.ToUInt16 throws for non-numeric ports or values outside 0–65535, before the
            // collection service starts.
            tcpServer.Start(Convert.ToUInt16(values[6]));
            // Starts after the manager, HTTP and TCP listeners are already running.
            service.Start();
        }
    }
}
