using System;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ApkHelper.Library
{
    /// <summary>
    /// Client of the translation service (language codes as in Common.getLaunguagesBaidu): HTTP POST
    /// of the form q, from, to to the setting "translateUrl"; the reply is
    /// {"from":"..","to":"..","trans_result":[{"src":"..","dst":".."}]}.
    /// </summary>
    public static class TranslateText
    {
        public static string Url = Common.Setting("translateUrl", Common.webRoot + "api/translate.aspx");

        /// <summary>The translated text (one line per result), or "" when the service gives none.</summary>
        public static string TranslateContent(string text, string from, string to)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            try
            {
                NameValueCollection form = new NameValueCollection { { "q", text }, { "from", from }, { "to", to } };
                JArray results = JObject.Parse(HttpHelper.Post(Url, form))["trans_result"] as JArray;
                return results == null ? "" : string.Join("\n", results.Select(r => (string)r["dst"]));
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
