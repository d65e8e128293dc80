/*
 * Writes and reads the merchant connection settings kept on the device, using the serial request
 * path of BaseHardWareService. Each call takes a new request id, sends one JSON request, and
 * treats reply status 0 as success; any other status gives false or null.
 */
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using Newtonsoft.Json.Linq;

namespace Zallevan.BaseCores.Services
{
    public class HardWareManagerService:BaseHardWareService,IHardWareManagerService
    {
        public HardWareManagerService(string serialName)
        {
            InitHardWareService(serialName);
            // Assigns Serial a second time, right after InitHardWareService, with the same port
            // name and 60000; the instance keeps this second object.
            Serial = new SerialBase(serialName, 60000);
        }
        public bool SetManagerMerchantInfo(string ip, string port, string stoken, string ctoken, long merchantId, string mainpassword, string apikey)
        {
            SetMerchantInfoRequest setMerchantInfoRequest=new SetMerchantInfoRequest()
            {
                request_id = GetRequestId()
            };
            setMerchantInfoRequest.ip = ip;
            setMerchantInfoRequest.port = port;
            setMerchantInfoRequest.stoken = stoken;
            setMerchantInfoRequest.ctoken = ctoken;
            setMerchantInfoRequest.merchanId = merchantId;
            setMerchantInfoRequest.mainpassword = mainpassword;
            setMerchantInfoRequest.apikey = apikey;
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(setMerchantInfoRequest,false);
            // A reply that parses to null throws here rather than giving false.
            if (hardWareBaseResponse.status == 0)
                return true;
            return false;
        }
        public SetMerchantInfoRequest GetManagerMerchantInfo()
        {
            GetMerchantInfoRequest getMerchantInfoRequest = new GetMerchantInfoRequest()
            {
                request_id = GetRequestId()
            };
            HardWareBaseResponse hardWareBaseResponse = this.SendAndResponse(getMerchantInfoRequest,false);
            if (hardWareBaseResponse.status == 0)
            {
                // The content string is itself JSON in the shape of the set request, so the stored
                // settings come back as a SetMerchantInfoRequest.
                SetMerchantInfoRequest merchantInfoRequest = JsonConvert.DeserializeObject<SetMerchantInfoRequest>(hardWareBaseResponse.content);
                return merchantInfoRequest;
            }
            return null;
        }
    }
}
