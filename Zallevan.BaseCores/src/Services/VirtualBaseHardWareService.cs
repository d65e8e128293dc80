/*
 * Stands in for the serial base service when no device is used. Every check passes and no GUID is
 * stored. Only the request id counter keeps state, and it advances as in BaseHardWareService.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using Zallevan.BaseCores.DeEncrypt;

namespace Zallevan.BaseCores.Services
{
    public class VirtualBaseHardWareService : IBasesHardWareSercive
    {
        int requestId = 0;
      
        public void InitHardWareService(string serialName)
        {
            ;
        }
        public bool VerfiyIsHardWareWallet()
        {
            return true;
        }
        public bool SetDeviceGuid(string Guid)
        {
            return true;
        }
        public string GetDeviceGuid()
        {
            // Empty string, so a caller reads the virtual device as having no GUID.
            return "";
        }
        public int GetRequestId(bool next = true)
        {
            if (next)
                requestId++;
            return requestId;
        }
    }
}
