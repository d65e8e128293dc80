/*
 * Posts a merchant's credentials, or just a merchant id, as form parameters to configured HTTP
 * hosts through HttpProvider. Each method then deserializes the JSON body with Json.NET and turns
 * a reply with code 200 and non-null data into a MerchantBase. The three methods share no state
 * and build new, empty header and parameter dictionaries on every call. Failures come back as
 * null, and only GetBaseInfomation also explains the failure through its out message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Https;
using Newtonsoft.Json;
using System.Diagnostics;

namespace Zallevan.BaseCores.Services
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls.
    /// </summary>
    public class HttpService
    {
        /// <summary>
        /// 获取接口机的基本信息（请求token）
        /// </summary>
        /// <param name="merchantId"></param>
        /// <returns></returns>
        public MerchantBase GetBaseInfo(long merchantId, string password)
        {

            string url = StaticItems.CenterServiceHostUrl + "client//init";
            Dictionary<string, string> headerParams = new Dictionary<string, string>();
            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("merchantId", merchantId.ToString());
            // A bare plus in form-encoded data decodes to a space, so each plus is rewritten as
            // %2b. This runs before the try block, so a null password throws to the caller instead
            // of giving null.
            urlParams.Add("password", password.Replace("+", "%2b"));
            try
            {
                HttpResponseParameter responseParam = HttpProvider.HttpExcute(new HttpRequestParameter { Url = url, IsPost = true, Encoding = Encoding.UTF8, Parameters = urlParams }, headerParams);

                string respStr = responseParam.Body;

                //解析信息
                MerchantBaseResponse merchantResp = JsonConvert.DeserializeObject<MerchantBaseResponse>(respStr);
                // Any other code, or a null data field, falls through to the final return null. A
                // body that deserializes to null makes the member access throw, and the catch also
                // returns null, so callers cannot tell these cases apart.
                if (merchantResp.code == 200 && merchantResp.data != null)
                {
                    return merchantResp.data;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// 获取商户基本信息
        /// </summary>
        /// <param name="merchantId"></param>
        /// <returns></returns>
        public MerchantBase GetBaseInfomation(long merchantId, string username,string password,out string errorMsg)
        {
            errorMsg = "";
            // The request goes to the center host URL as it stands, with no path appended, unlike
            // GetBaseInfo.
            string url = StaticItems.CenterServiceHostUrl ;
            Dictionary<string, string> headerParams = new Dictionary<string, string>();
            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("merchantId", merchantId.ToString());
            urlParams.Add("username", username);
            // Runs outside the try block, as in GetBaseInfo, so a null password throws to the
            // caller rather than setting errorMsg.
            urlParams.Add("password", password.Replace("+", "%2b"));
            try
            {
                HttpResponseParameter responseParam = HttpProvider.HttpExcute(new HttpRequestParameter { Url = url, IsPost = true, Encoding = Encoding.UTF8, Parameters = urlParams }, headerParams);

                string respStr = responseParam.Body;

                //解析信息
                MerchantBaseResponse merchantResp = JsonConvert.DeserializeObject<MerchantBaseResponse>(respStr);
                if (merchantResp.code == 200 && merchantResp.data != null)
                {
                    return merchantResp.data;
                }
                else if (merchantResp.code == 331)
                {
                    // Code 331 opens the back-manager dashboard address with Process.Start before
                    // returning null with its message.
                    System.Diagnostics.Process.Start(StaticItems.BackManagerHost + "dashboard");
                    errorMsg = "未选择服务器，请联系管理员！";
                    return null;
                }
                else {
                    // Every other outcome lands here and is reported as a wrong merchant id, user
                    // name or password, including a 200 reply whose data is null.
                    errorMsg = "商户号、用户名或密码错误！";
                    return null;
                }
            }
            catch (Exception)
            {
                // Network and parsing exceptions of any kind end here with a generic failure
                // message.
                errorMsg = "获取商户信息失败";
                return null;
            }

            
        }

        /// <summary>
        /// 获取业务通信的ip+port
        /// </summary>
        /// <param name="merchantId"></param>
        /// <returns></returns>
        public MerchantBase GetHostByMerchantId(long merchantId)
        {

            // Unlike the two methods above, this posts only the merchant id, to the base service
            // host.
            string url = StaticItems.BaseServiceHost + "app/merchant";//正式API接口

            Dictionary<string, string> headerParams = new Dictionary<string, string>();
            Dictionary<string, string> urlParams = new Dictionary<string, string>();
            urlParams.Add("merchantId", merchantId.ToString());

            try
            {
                HttpResponseParameter responseParam = HttpProvider.HttpExcute(new HttpRequestParameter { Url = url, IsPost = true, Encoding = Encoding.UTF8, Parameters = urlParams }, headerParams);

                string respStr = responseParam.Body;

                //解析信息
                CommonResultRespone backAndHostResponse = JsonConvert.DeserializeObject<CommonResultRespone>(respStr);
                if (backAndHostResponse.code == 200 && backAndHostResponse.data != null)
                {

                    // The data field holds the host as text. For example, "srv:7000" gives ip
                    // "srv" and port "7000".
                    string hostUrl = backAndHostResponse.data.ToString();
                    MerchantBase merchantBase = new MerchantBase();
                    if (hostUrl.Contains(":"))
                    {
                        // Only the first two parts are used, so any text after a second colon is
                        // ignored.
                        var parts = hostUrl.Split(':');
                        merchantBase.ip = parts[0];
                        merchantBase.port = parts[1];
                    }
                    else if (hostUrl.Contains("："))
                    {
                        var parts = hostUrl.Split('：');
                        merchantBase.ip = parts[0];
                        merchantBase.port = parts[1];
                    }
                    else
                    {
                        merchantBase.ip = hostUrl;
                        // A host with no port gets 59898, the same default that
                        // ManagerInitService.Init applies.
                        merchantBase.port = "59898";
                    }
                    return merchantBase;
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }
    }
}
