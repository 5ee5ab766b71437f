/*
 * Builds one toggle per displayable ability of a unit inside a table, with abilities flagged Raw
 * first and the rest after. Each group is ordered by Behaviour, and selecting a toggle pushes its
 * ability into the ability view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TavUnitAbilities : MonoBehaviour
{

    [SerializeField]
    private UITable _abilitiesTable;

    [SerializeField]
    private TabAbilityToggle _toggleOriginal;

    [SerializeField]
    private UIAbilityView _abilityView;

    public void Initialize(UnitData arg)
    {
        var abilitiesInfos = arg.Abilities.Where(x => x != null).Select(item => new UIAbilityInfo(item, 0)).ToList();

		// An ability is kept if it is visible with a non-movement primary effect, or if it is a
		// summon or an aura; summons and auras show even when not visible.
		var aInfo = abilitiesInfos.Where (x => x != null && x.Ability.OriginalData != null && 
			((x.Ability.OriginalData.IsVisible && x.Ability.PrimaryEffect != null && x.Ability.PrimaryEffect.Characteristic != CharacteristicType.Movement) || 
			x.Ability.OriginalData.Behaviour == AbilityBehavior.Summon || x.Ability.OriginalData.Type == AbilityData.UsageType.Aura)).ToList();
		
		// OrderBy is stable, so abilities with the same Behaviour keep their order from the unit's
		// list.
		var spellsbyBehavior = aInfo.Where (x => x.Ability.Raw).OrderBy (x => x.Ability.OriginalData.Behaviour).ToList ();
		var abilitiesByBehavior = aInfo.Where (x => !x.Ability.Raw).OrderBy (x => x.Ability.OriginalData.Behaviour).ToList ();
		abilitiesInfos = spellsbyBehavior;
		abilitiesInfos.AddRange (abilitiesByBehavior);
		bool firstInitialized = false;
        foreach (var info in abilitiesInfos)
        {
            var button = NGUITools.AddChild(_abilitiesTable.gameObject, _toggleOriginal.gameObject);
            var tabToggle = button.GetComponent<TabAbilityToggle>();
            tabToggle.Initialize(info);
            tabToggle.OnSelected += OnToggleSelected;
			// Only the first toggle is switched on; with no abilities, none is selected.
			if (!firstInitialized) {
				tabToggle.GetComponent<UIToggle>().value = true;
			}
			firstInitialized = true;
        }
        // The table is repositioned once, after all toggles are added.
        _abilitiesTable.Reposition();
    }

    public void OnToggleSelected(TabAbilityToggle toggle)
    {
        _abilityView.PushContext(toggle.Ability.Ability);
    }

}
