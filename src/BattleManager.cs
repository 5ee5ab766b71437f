using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts battles from the map: hands the sides to the battle scene, which is loaded over the map.
/// </summary>
public class BattleManager
{
    /// <summary>
    /// The squads of each side of the battle being started; BattleCore builds the battle from them.
    /// </summary>
    public static Dictionary<Side, List<Squad>> Sides { get; private set; }

    /// <summary>
    /// The boss squad attacks from the left, the human's squads defend on the right. The phase lasts
    /// until the battle has ended (MegaBoss.PlayerInBattle).
    /// </summary>
    public IEnumerator HandleMegaBossPhase(Squad attacker, List<Squad> defenders, MapPoint point)
    {
        Debug.Log("Mega boss battle at " + point.SysName);
        Sides = new Dictionary<Side, List<Squad>>
        {
            { Side.Left, new List<Squad> { attacker } },
            { Side.Right, defenders }
        };
        MegaBoss.PlayerInBattle = true;
        Application.LoadLevelAdditive("3-Battle");
        while (MegaBoss.PlayerInBattle)
        {
            yield return null;
        }
    }
}
