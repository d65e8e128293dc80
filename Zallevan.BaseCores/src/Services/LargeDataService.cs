/*
 * Fetches the terminals currently logged in for the current user from the API host. OnlineDevices
 * keeps the last list that was received successfully.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Https;

namespace Zallevan.BaseCores.Services
{
    /// <summary>
    /// 当前用户已登录的终端（接口主机pc/login/info）
    /// </summary>
    public class LargeDataService
    {
        public List<SendDeviceInfoReq> OnlineDevices { get; private set; } = new List<SendDeviceInfoReq>();

        public void GetOnlineDevices()
        {
            try
            {
                string url = string.Format("{0}pc/login/info?merchantId={1}&userId={2}", StaticItems.CommonSetting.apiHostUrl, DynamicItems.CurrentUser.merchantId, DynamicItems.CurrentUser.userId);
                var res = JsonConvert.DeserializeObject<HttpBaseResponse<List<SendDeviceInfoReq>>>(HttpProvider.HttpPostRaw(url, "", "GET"));
                // Only a code-200 reply with data replaces the list. A failed request, bad JSON or
                // an exception leaves the previous list in place.
                if (res != null && res.code == 200 && res.data != null) OnlineDevices = res.data;
            }
            catch
            {
            }
        }
    }
}
