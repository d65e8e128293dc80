using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace Zallevan.BillExportForm
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args == null || args.Length < 1) return;
            string[] values = args[0].Split(',');
            // Fewer than seven comma-separated values ends the program silently, since indexes 0
            // to 6 are read below.
            if (values == null || values.Length < 7) return;
            bool createdNew;

            // values[5] names the mutex; it is requested as initially owned, and createdNew is false when
            // another process already holds that name. The result is not checked, so startup
            // continues either way.
            ClassMain.mutex = new Mutex(true, values[5], out createdNew);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            BonusSkins.Register();
            SkinManager.EnableFormSkins();
            UserLookAndFeel.Default.SetSkinStyle("DevExpress Style");

            if (Zallevan.BaseCores.Globals.DynamicItems.BaseSetting.language == 0)
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-Hans");//切换语言为zh-Hans
            }

            // values[2], values[3] and values[6] must parse as integers, or Convert.ToInt32 throws before the
            // window opens.
            Application.Run(new BillExportForm(values[0], values[1], Convert.ToInt32(values[2]), Convert.ToInt32(values[3]), values[4], Convert.ToInt32(values[6])));
        }
    }
    public static class ClassMain
    {
        public static Mutex mutex;
    }
}
