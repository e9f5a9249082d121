using System.Collections.Specialized;
using System.Net;
using System.Text;

public static class HttpHelper
{
    /// <summary>The page as UTF-8 text, "" when it cannot be fetched.</summary>
    public static string GetResponse(string url)
    {
        try
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(url);
            }
        }
        catch (WebException)
        {
            return "";
        }
    }

    /// <summary>The reply (UTF-8) to an HTTP POST of the form, "" when the server cannot be reached.</summary>
    public static string Post(string url, NameValueCollection form)
    {
        try
        {
            using (WebClient client = new WebClient())
            {
                return Encoding.UTF8.GetString(client.UploadValues(url, "POST", form));
            }
        }
        catch (WebException)
        {
            return "";
        }
    }

    public static void DownloadFile(string url, string path)
    {
        using (WebClient client = new WebClient())
        {
            client.DownloadFile(url, path);
        }
    }
}
