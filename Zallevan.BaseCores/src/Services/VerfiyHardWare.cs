/*
 * Chooses the wallet service for the program. When DynamicItems.UseRealHardWare is set, it lists
 * the serial ports recorded in the registry and probes each one with VerfiyIsHardWareWallet. A
 * device with no GUID is given a fresh one, and the last port that answered is returned. Otherwise
 * it returns a virtual wallet whose data is kept at StaticItems.WalletDataPath.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Zallevan.BaseCores;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DeEncrypt;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using Newtonsoft.Json.Linq;

namespace Zallevan.BaseCores.Services
{
    public class VerfiyHardWare
    {
        static List<string> GetSerialList()
        {
            // Each value under this key describes one port, and its data is the port name, such as
            // COM3; that data is what gets collected. A missing key gives an empty list.
            RegistryKey key = Registry.LocalMachine.OpenSubKey("Hardware\\DeviceMap\\SerialComm");
            List<string> SerialList = new List<string>();
            if (key != null)
            {
                string[] keyvalues = key.GetValueNames();

                if (keyvalues != null)
                {
                    foreach (string value in keyvalues)
                    {
                        SerialList.Add(key.GetValue(value).ToString());
                    }
                }
                key.Close();
            }
            return SerialList;
        }
        public static IHardWareWalletService GetZallevanSerial()
        {
            IHardWareWalletService zallevanHardWareService = null;
            if (DynamicItems.UseRealHardWare)
            {
                var serialNames = GetSerialList();
                if (serialNames.Count > 0)
                {
                    // Every port is probed, even after a match, and each match overwrites the
                    // result. With two wallets attached, the later port in the list wins; null
                    // comes back when none answers.
                    serialNames.ForEach(p => {
                        HardWareWalletService hardWareWalletService = new HardWareWalletService(p);
                        if (hardWareWalletService.VerfiyIsHardWareWallet())
                        {
                            // An empty GUID, which is also what a non-zero status gives, is
                            // replaced by a new random one that is written to the device.
                            if (string.IsNullOrEmpty(hardWareWalletService.GetDeviceGuid()))
                                hardWareWalletService.SetDeviceGuid(Guid.NewGuid().ToString());
                            zallevanHardWareService = hardWareWalletService;
                        }
                    });
                }
            }
            else
            {
                VirtualHardWareWalletService virtualHardWareWalletService = new VirtualHardWareWalletService("VirtualHardWare");
                zallevanHardWareService = virtualHardWareWalletService;
            }
            return zallevanHardWareService;
        }
    }
}
