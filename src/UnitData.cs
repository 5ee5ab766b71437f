using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A unit at runtime: its saved part, its type's definition and its abilities.
/// </summary>
public class UnitData
{
    #region fields

    private readonly int _maxHealth;
    private readonly List<AbilityData> _bonusAbilities = new List<AbilityData>();

    #endregion

    #region properties

    public UnitXMLData XmlData { get; private set; }

    public UnitOriginalData UnitOriginalData
    {
        get { return GameCore.DataBase.Units[XmlData.SystemName]; }
    }

    public int Index
    {
        get { return XmlData.Index; }
    }

    public string Name
    {
        get { return UnitOriginalData.Name; }
    }

    /// <summary>
    /// 1 plus the number of XpLvls thresholds the unit's exp has reached.
    /// </summary>
    public int Level
    {
        get { return 1 + UnitOriginalData.XpLvls.Count(x => XmlData.Exp >= x); }
    }

    public int MaxHealth
    {
        get { return _maxHealth > 0 ? _maxHealth : UnitOriginalData.Health[Level - 1]; }
    }

    public int Health
    {
        get { return MaxHealth + Damage; }
    }

    public int Damage
    {
        get { return XmlData.Damage; }
        set { XmlData.Damage = value; }
    }

    public bool IsAlive
    {
        get { return Health > 0; }
    }

    public int Initiative
    {
        get { return UnitOriginalData.Initiative; }
    }

    public int Evasion
    {
        get { return UnitOriginalData.Evasion; }
    }

    public int Accuracy
    {
        get { return UnitOriginalData.Accuracy; }
    }

    public float PhysicResistance
    {
        get { return UnitOriginalData.PhysicResistance; }
    }

    public float FireResistance
    {
        get { return UnitOriginalData.FireResistance; }
    }

    public float LightningResistance
    {
        get { return UnitOriginalData.LightningResistance; }
    }

    public float PoisonResistance
    {
        get { return UnitOriginalData.PoisonResistance; }
    }

    public MovementType MovementType
    {
        get { return UnitOriginalData.MovementType; }
    }

    public List<AbilityInfo> Abilities { get; private set; }

    #endregion

    #region methods

    /// <summary>
    /// A maxHealth above 0 replaces the type's health, as for a boss.
    /// </summary>
    public UnitData(UnitXMLData xmlData, List<AbilityData> bonusAbilities, int maxHealth)
    {
        XmlData = xmlData;
        _maxHealth = maxHealth;
        if (bonusAbilities != null)
        {
            _bonusAbilities.AddRange(bonusAbilities);
        }
        CreateAbilities();
    }

    /// <summary>
    /// The type's abilities up to the unit's level, then the temporary bonuses.
    /// </summary>
    public void CreateAbilities()
    {
        Abilities = UnitOriginalData.Abilities.Where(x => x.Level <= Level).Concat(_bonusAbilities)
            .Select(x => new AbilityInfo(x)).ToList();
    }

    public void AddBonusAbility(AbilityData ability, bool refresh)
    {
        _bonusAbilities.Add(ability);
        if (refresh)
        {
            CreateAbilities();
        }
    }

    /// <summary>
    /// Strips the temporary bonuses.
    /// </summary>
    public void CleanUp()
    {
        _bonusAbilities.Clear();
        CreateAbilities();
    }

    /// <summary>
    /// Returns true when the exp raised the level.
    /// </summary>
    public bool AddExp(int exp)
    {
        int level = Level;
        XmlData.Exp += exp;
        return Level > level;
    }

    #endregion
}
