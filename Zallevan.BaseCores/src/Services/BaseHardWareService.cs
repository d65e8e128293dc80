/*
 * Sends JSON requests to a device over a serial port and reads one JSON reply for each.
 * InitHardWareService must run before any request, because it creates the Serial that
 * SendAndResponse writes to. Each request takes a new id from GetRequestId and is serialized and
 * sent through SendAndResponse. The reply is parsed into a HardWareBaseResponse, where status 0
 * means success. The id counter and the port belong to the instance and are shared by every call,
 * including calls made by derived classes.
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
    public class BaseHardWareService : IBasesHardWareSercive
    {
        /// <summary>
        /// Last id handed out; since it starts at 0, the first request gets 1.
        /// </summary>
        int requestId = 0;
        internal SerialBase Serial;
        public void InitHardWareService(string serialName)
        {
            Serial = new SerialBase(serialName, 60000);
        }
        public bool VerfiyIsHardWareWallet()
        {
            try
            {
                GetWalletInfoRequest getWalletInfoRequest = new GetWalletInfoRequest()
                {
                    request_id = GetRequestId()
                };
                // Any parsed reply counts as a wallet, whatever its status, except the request_id -1
                // reply SerialBase makes up on a port error. No reply, and reply text that is not
                // JSON, give false.
                HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getWalletInfoRequest, false);
                if (hardWareBaseResponse != null && hardWareBaseResponse.request_id != -1)
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool SetDeviceGuid(string Guid)
        {
            SetDeviceGuidRequest setDeviceGuidRequest = new SetDeviceGuidRequest()
            {
                request_id = GetRequestId()
            };
            setDeviceGuidRequest.guid = Guid;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setDeviceGuidRequest, false);
            // A reply that parses to null makes this line throw instead of returning false.
            if (hardWareBaseResponse.status == 0)
                return true;
            return false;
        }
        public string GetDeviceGuid()
        {
            GetDeviceGuidRequest getDeviceGuidRequest = new GetDeviceGuidRequest()
            {
                request_id = GetRequestId()
            };
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getDeviceGuidRequest, false);
            if (hardWareBaseResponse.status == 0)
                return hardWareBaseResponse.content;
            return "";
        }
        /// <summary>
        /// With next false the counter is only read. For example, after two requests
        /// GetRequestId(false) gives 2, and GetRequestId() then gives 3.
        /// </summary>
        public int GetRequestId(bool next = true)
        {
            if (next)
                requestId++;
            return requestId;
        }
        public HardWareBaseResponse SendAndResponse<T>(T sendData, bool fastVerify = false)
        {
            string jsonStr = JsonConvert.SerializeObject(sendData);
            // The timeout is set on every call, so the 5000 of a fast check does not stay in force
            // for later calls that use 60000.
            Serial.SetTimeout(fastVerify ? 5000 : 60000);
            string res = Serial.ReadPort(jsonStr);
            HardWareBaseResponse hardWareBaseResponse = JsonConvert.DeserializeObject<HardWareBaseResponse>(res);
            return hardWareBaseResponse;
        }

    }
}
