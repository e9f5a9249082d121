namespace ApkHelper.Control
{
    /// <summary>An article of the home info, listed on Home (Title and Url are bound).</summary>
    public class ArticleInfo
    {
        public ArticleInfo(string title, string url, int index)
        {
            Title = title;
            Url = url;
            Index = index;
        }

        public string Title { get; set; }
        public string Url { get; set; }
        public int Index { get; set; }
    }
}
