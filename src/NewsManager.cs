using System.Collections.Generic;
using System.Linq;

public class NewsManager
{
    private readonly List<News> _news;

    public NewsManager(List<News> news)
    {
        _news = news;
    }

    /// <summary>
    /// The news of the current turn.
    /// </summary>
    public List<News> GetActualNews()
    {
        return _news.Where(x => x.Turn == Map.TurnNumber).ToList();
    }
}
