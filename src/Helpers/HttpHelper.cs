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

    public static void DownloadFile(string url, string path)
    {
        using (WebClient client = new WebClient())
        {
            client.DownloadFile(url, path);
        }
    }
}
