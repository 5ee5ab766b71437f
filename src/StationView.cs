using System.Linq;
using UnityEngine;

/// <summary>
/// A station on the map: its owner's icon, the human's relation to the owner, the squad count and,
/// in overview mode, its name.
/// </summary>
public class StationView : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UISprite _icon;

    [SerializeField]
    private UISprite _diplomacyIndicator;

    [SerializeField]
    private UILabel _squadsLabel;

    [SerializeField]
    private UILabel _nameLabel;

    private Station _station;

    #endregion

    #region methods

    public void Initialize(Station station)
    {
        _station = station;
        _nameLabel.text = GlobalSettings.Localization.LocalizeStationName(station.Position.SysName);
        _nameLabel.gameObject.SetActive(false);
        SetIcon();
        ResetStationDiplomaticIndicators();
        ResetSquadIndicators(null);
    }

    public void ResetStationDiplomaticIndicators()
    {
        Relation relation = MapCore.Map.HumanPlayer.GetRelation(_station.Owner.Faction);
        _diplomacyIndicator.spriteName = "station-relation-" + relation.ToString().ToLower();
    }

    /// <summary>
    /// Shows how many squads stand here, leaving out the given one; a single squad shows no number.
    /// </summary>
    public void ResetSquadIndicators(Squad except)
    {
        int count = _station.Position.Squads.Count(x => x.IsVisible && x != except);
        _squadsLabel.text = count.ToString();
        _squadsLabel.gameObject.SetActive(count > 1);
    }

    /// <summary>
    /// Overview mode in or out: the station's name shows while in it.
    /// </summary>
    public void EyeTrigger()
    {
        _nameLabel.gameObject.SetActive(!_nameLabel.gameObject.activeSelf);
    }

    public void SetIcon()
    {
        _icon.spriteName = "station-" + _station.Owner.Faction.ToString().ToLower();
    }

    #endregion
}
