using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The battle's rules: the head of the order acts and goes to the back; a human unit attacks the enemy
/// tapped, an AI unit one of its own choice; when a side is gone the squads take the results.
/// </summary>
public class BattleController
{
    /// <summary>
    /// A unit's entry in the order; the same entry moves along the order for the whole battle.
    /// </summary>
    public class OrderPair
    {
        public OrderPair(UnitCombatController unit)
        {
            Unit = unit;
        }

        public UnitCombatController Unit { get; private set; }
    }

    #region fields

    private readonly Dictionary<Side, List<Squad>> _sides;

    private readonly List<UnitCombatController> _units;

    private readonly List<OrderPair> _order;

    private readonly UnitOrderUI _orderUI;

    private UnitCombatController _chosenTarget;

    #endregion

    #region methods

    public BattleController(Dictionary<Side, List<Squad>> sides, List<UnitCombatController> units, UnitOrderUI orderUI)
    {
        _sides = sides;
        _units = units;
        _orderUI = orderUI;
        _order = units.OrderByDescending(x => x.Data.Initiative).Select(x => new OrderPair(x)).ToList();
    }

    public List<OrderPair> GetNextUnitsInOrder(int count)
    {
        return _order.Take(count).ToList();
    }

    public bool IsHuman(Side side)
    {
        return _sides[side].Any(x => x.Player.IsHuman);
    }

    /// <summary>
    /// While a human unit acts, a tapped enemy becomes its target.
    /// </summary>
    public void OnUnitClicked(UnitCombatController unit)
    {
        Side side = _order[0].Unit.Side;
        if (IsHuman(side) && unit.Side != side)
        {
            _chosenTarget = unit;
        }
    }

    public IEnumerator Run()
    {
        // The order row starts (UnitOrderUI.Start) before its first update.
        yield return null;
        while (_sides.Keys.All(HasUnits))
        {
            yield return _orderUI.StartCoroutine(_orderUI.UpdateQueue());
            OrderPair head = _order[0];
            if (!IsHuman(head.Unit.Side))
            {
                List<UnitCombatController> enemies = _units.Where(x => x.Side != head.Unit.Side && x.Data.IsAlive).ToList();
                _chosenTarget = enemies[RuntimeVariables.RandomInteger(0, enemies.Count)];
            }
            while (_chosenTarget == null)
            {
                yield return null;
            }
            yield return Attack(head.Unit, _chosenTarget);
            _chosenTarget = null;
            _order.Remove(head);
            _order.Add(head);
        }
        yield return End();
    }

    private bool HasUnits(Side side)
    {
        return _units.Any(x => x.Side == side && x.Data.IsAlive);
    }

    /// <summary>
    /// The attacker's first attack on an enemy, framed by the action camera; a killed target leaves the
    /// order and the field.
    /// </summary>
    private IEnumerator Attack(UnitCombatController attacker, UnitCombatController target)
    {
        AbilityInfo ability = attacker.Data.Abilities.First(x => x.OriginalData.Behaviour == AbilityBehavior.Attack
                                                                 && x.OriginalData.Target == AbilityData.TargetType.Enemy);
        BattleCamera camera = BattleCamera.Instance;
        yield return camera.StartCoroutine(camera.ShowActionCamera(attacker.View, target.View, ability));
        target.Data.Damage += ability.PrimaryEffect.Value;
        Debug.Log(attacker.Data.Name + " (" + attacker.Side + ") " + ability.OriginalData.SysName + " on " + target.Data.Name
                  + " (" + target.Side + "): " + ability.PrimaryEffect.Value + ", health " + target.Data.Health);
        camera.HideActionCamera();
        while (camera.IsInActionMode)
        {
            yield return null;
        }
        if (!target.Data.IsAlive)
        {
            _order.RemoveAll(x => x.Unit == target);
            Pool.Push(target.View.gameObject);
        }
    }

    /// <summary>
    /// Each squad takes its losses and the XP for the enemies killed; emptied squads end. The boss damage
    /// goes to the MegaBoss panel, however the win screen is left; a human win shows it until it closes.
    /// </summary>
    private IEnumerator End()
    {
        var killed = new Dictionary<Squad, List<UnitData>>();
        foreach (Squad squad in _sides.Values.SelectMany(x => x))
        {
            killed[squad] = squad.MergeCasualties(_units.Where(x => x.Squad == squad).Select(x => x.Data.XmlData).ToList());
        }
        foreach (KeyValuePair<Side, List<Squad>> side in _sides)
        {
            List<UnitData> enemiesKilled = _sides.Where(x => x.Key != side.Key).SelectMany(x => x.Value).SelectMany(x => killed[x]).ToList();
            foreach (Squad squad in side.Value)
            {
                ExpierenceData xp = squad.CalculateXP(enemiesKilled);
                squad.CleanUpDeadUnits(killed[squad]);
                squad.DieButNoHard();
                Debug.Log("Squad " + squad.Index + ": " + killed[squad].Count + " lost, " + xp.OverAllXp + " XP");
            }
        }
        MegaBoss.megabossdamage = _units.Where(x => x.Data.Index == MegaBoss.mainbossindex).Sum(x => x.Data.Damage);
        MegaBoss._showMegaBossResult = true;
        MegaBoss._showMegaBossButton = true;
        MegaBoss.PlayerInBattle = false;
        Side winner = _sides.Keys.First(HasUnits);
        Debug.Log("Battle won by " + _sides[winner][0].Player.Faction);
        if (IsHuman(winner))
        {
            if (MenuLoader.CampaignIndex == 1)
            {
                BattleCore.InterfaceManager.ShowInterface<TutorialWinScreen>();
            }
            else
            {
                BattleCore.InterfaceManager.ShowInterface<WinScreen>();
            }
            while (BattleCore.InterfaceManager.InterfaceOpened)
            {
                yield return null;
            }
        }
    }

    #endregion
}
