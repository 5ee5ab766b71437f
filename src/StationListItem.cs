/*
 * Fills one station-list row: line color, localized name, free/total slots, worker count, money
 * and food upkeep, starving and building indicators. The row then joins the given selection group,
 * unselected and enabled, so picking it is reported through that group.
 */
using UnityEngine;
using System.Linq;

public class StationListItem : MonoBehaviour
{
    #region fields

    #region properties

    public Station Station
    {
        get;
        private set;
    }

    #endregion

    #region private

    public UISelector UiSelector;
	[SerializeField]
    private UISprite _colorIcon;
    [SerializeField]
    private UILabel _stationName;
    [SerializeField]
    private  UILabel _slotText;
    [SerializeField]
    private  UILabel _workersText;
    [SerializeField]
    private  UILabel _bulletsText;
    [SerializeField]
    private  UILabel _foodText;
    [SerializeField]
    private GameObject _starvationIndicator;
    [SerializeField]
    private GameObject _buildIndicator;

    #endregion

    #endregion

    #region methods

    public void Initialize(Station station, SelectionGroup selectionGroup)
    {
        Station = station;

        // The first tag names the metro line once its first character is dropped; a station with
        // no tags makes First throw.
        string lineName = GlobalSettings.StationTags.TagsByStation(station.Position.SysName).First();

	    lineName = lineName.Remove(0, 1);

        _colorIcon.color = MapCore.MapColorPalette.GetMetroLineColor(lineName);
        _stationName.text = GlobalSettings.Localization.LocalizeStationName(station.Position.SysName);
        _slotText.text = string.Format("{0}/{1}", station.FreeSlotCount, station.Slots.Count);
        _workersText.text = station.Workers.Count.ToString();
        ResourcesContainer resources = station.UpkeepResources();
        _bulletsText.text = resources.Money.ToString();
        var foodValue = resources.Food;
        _foodText.text =foodValue.ToString();
        // Zero food counts as positive income; the money label keeps its default color.
        _foodText.color = foodValue>=0 ? ColorPalet.Instance.JournalColors.PositiveIncome: ColorPalet.Instance.JournalColors.NegativeIncome;
        Debug.Log("HERE HERE!");
        _starvationIndicator.gameObject.SetActive(station.IsStarving);
        _buildIndicator.gameObject.SetActive(station.BuildingInProgress);

        UiSelector.Selected = false;
        UiSelector.PushSelectionGroup(selectionGroup);
        UiSelector.Enabled = true;
    }

    #endregion
}
