/// <summary>
/// The player's requests to the game server; the replies come back through Server's events.
/// </summary>
public class InfoManager
{
    #region fields

    private readonly Server _server;

    #endregion

    #region methods

    public InfoManager(Server server)
    {
        _server = server;
    }

    public void GetBossLeaderBoard()
    {
        _server.Send(BaseSender.MessageType.simple, "leaders");
    }

    public void SendBossHit(int damage)
    {
        _server.Send(BaseSender.MessageType.simple, "hit", damage);
    }

    public void GetUserCoins()
    {
        _server.Send(BaseSender.MessageType.simple, "coins");
    }

    /// <summary>
    /// The server spends the item's price from the player's coins and answers "bought"; when the
    /// coins are short it answers with the unchanged balance.
    /// </summary>
    public void BuyItem(Metro2033Product product)
    {
        _server.Send(BaseSender.MessageType.simple, "buy", product, _server.purchasemag.GetPrice(product));
    }

    #endregion
}
