using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The coin prices of the items bought on the game server, from the server settings.
/// </summary>
public class ServerPurchaseManager
{
    #region fields

    private readonly List<Server.Price> _prices;

    #endregion

    #region methods

    public ServerPurchaseManager(List<Server.Price> prices)
    {
        _prices = prices;
    }

    public int GetPrice(Metro2033Product product)
    {
        return _prices.First(x => x.Product == product).Coins;
    }

    #endregion
}
