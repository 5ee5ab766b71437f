using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The premium unit cards the player owns and their units in the squads.
/// </summary>
public static class CardsManager
{
    private const string ScadowCard = "scout_skadov_silver";

    private static readonly List<UnitCardsCollection> _cards = new List<UnitCardsCollection>();

    public static List<UnitCardsCollection> Cards
    {
        get { return _cards; }
    }

    /// <summary>
    /// Premium units in the human's squads whose card the player does not own are removed.
    /// </summary>
    public static void CheckHackedPremiumUnitsInSquads()
    {
        foreach (Squad squad in MapCore.Map.HumanPlayer.Squads)
        {
            List<UnitData> hacked = squad.Units
                .Where(x => x.XmlData.PremiumId != 0 && _cards.All(c => c.cardid != x.XmlData.PremiumId)).ToList();
            foreach (UnitData unit in hacked)
            {
                Debug.Log("Premium unit without card removed: " + unit.Name);
                squad.RemoveHackedPremium(new UnitCardsCollection { cardid = unit.XmlData.PremiumId, cardsys = unit.XmlData.SystemName });
            }
        }
    }

    /// <summary>
    /// The scout card's unit joins the first human assault squad with room, unless it is dead or
    /// already in a squad.
    /// </summary>
    public static void GenerateScadow()
    {
        UnitCardsCollection card = _cards.FirstOrDefault(x => x.cardsys == ScadowCard && !x.dead);
        List<Squad> squads = MapCore.Map.HumanPlayer.Squads;
        if (card == null || squads.Any(x => x.HaveScadow(card)))
        {
            return;
        }
        Squad squad = squads.FirstOrDefault(x => x.SquadType == SquadType.Assault && !x.IsFull);
        if (squad != null)
        {
            squad.AddNewUnit(new UnitData(new UnitXMLData(GameCore.DataBase.Units[card.cardsys], card.exp, true, card), null, 0));
        }
    }

    public static void DeadUnit(float premiumId, int exp, string systemName)
    {
        UnitCardsCollection card = _cards.FirstOrDefault(x => x.cardid == premiumId);
        if (card != null)
        {
            card.dead = true;
            card.exp = exp;
            Debug.Log("Card unit dead: " + systemName);
        }
    }
}
