/*
 * Plays a boss battle that starts from the map, and checks the units and their colliders, the
 * initiative icon row, taps and long presses, camera panning, pinching and double-tap, the action
 * camera, and how the result is carried back to the squads and MegaBoss. StartBattle seeds Random,
 * hooks the level-load event to catch the BattleCore when "3-Battle" loads, builds a two-unit boss
 * squad and starts HandleMegaBossPhase. Each test then steps Host until the battle waits for a
 * human tap. The helpers read private fields through Scene.Field, and AssertRowShowsOrder compares
 * the icons with the controller's next six units.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle scene, loaded over the map the way MegaBoss.GoToBattle starts it.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Set by the level-load handler in StartBattle. After the win screen is confirmed, the battle
    /// scene goes away and the test waits until this compares equal to null.
    /// </summary>
    private BattleCore _core;

    /// <summary>
    /// The map; a boss squad at point 666 as MegaBoss.Prepare builds it (main boss, spawn); the human's
    /// mobile squads (or only squad 3) handed to HandleMegaBossPhase; the battle scene filled.
    /// </summary>
    private Squad StartBattle(int bossHealth, bool oneSquad = false)
    {
        Scene.StartMap();
        // A fixed seed makes the initiative order and every random roll repeat from run to run, so
        // exact values such as the initiatives 14, 11, 10, 10, 10, 8 can be asserted.
        Random.InitState(7);
        // The handler is registered before the battle phase starts so that it sees the "3-Battle"
        // load and captures the BattleCore that every helper reads.
        Host.LevelLoaded += name => { if (name == "3-Battle") _core = Host.Placeholder("BattleCore").AddComponent<BattleCore>(); };
        Map map = MapCore.Map;
        Squad boss = map.SquadManager.NewSquadForMegaBoss(map.GetPlayer(Faction.Wild), map.GetPoint(666), SquadType.Assault, null, null);
        foreach (string name in new[] { "boss_mutant", "boss_spawn" })
        {
            // bossHealth goes to both boss units. The tests pass 500, where one tap leaves the
            // mutant's Damage at -20, or 20, where the end test waits for the mutant to die after
            // one tap.
            var unit = new UnitData(new UnitXMLData(GameCore.DataBase.Units[name], 0, true, null), null, bossHealth);
            if (name == "boss_mutant")
            {
                // MegaBoss is told which unit is the main boss by its index.
                MegaBoss.mainbossindex = unit.Index;
            }
            boss.AddNewUnit(unit, -1);
        }
        // Garrisoned squads never join. With oneSquad, only squad 3 defends, which gives the
        // four-icon row that Order_WhenAllFit relies on.
        List<Squad> defenders = map.HumanPlayer.Squads.Where(x => x.SquadType != SquadType.Garissoned && (!oneSquad || x.Index == 3)).ToList();
        // Cleared here so that the end test can show the battle result setting it back to true.
        MegaBoss._showMegaBossButton = false;
        map.StartCoroutine(map.BattleManager.HandleMegaBossPhase(boss, defenders, map.GetPoint(666)));
        // One step runs the phase coroutine until its first yield, so the battle scene loads
        // before any test code runs.
        Host.Step();
        return boss;
    }

    private static BattleController Controller
    {
        get { return BattleCore.BattleController; }
    }

    private static UnitCombatController Head
    {
        // The unit whose turn it is: the first of the controller's order.
        get { return Controller.GetNextUnitsInOrder(1)[0].Unit; }
    }

    private List<UnitCombatController> Units
    {
        // Units are found through the UnitView components under the battle core, so only units
        // placed in the battle scene count.
        get { return _core.GetComponentsInChildren<UnitView>().Select(x => x.UnitController).ToList(); }
    }

    private UnitCombatController Unit(string name, Side side)
    {
        return Units.First(x => x.Data.Name == name && x.Side == side);
    }

    /// <summary>
    /// A tap as NGUI sends it: press, release, click.
    /// </summary>
    private static void Tap(UnitCombatController unit)
    {
        unit.View.SendMessage("OnPress", true);
        unit.View.SendMessage("OnPress", false);
        unit.View.SendMessage("OnClick");
    }

    private List<UnitOrderUIItem> Icons
    {
        get { return Scene.Field<List<UnitOrderUIItem>>(Scene.Field<UnitOrderUI>(_core, "_unitOrderUI"), "_icons"); }
    }

    /// <summary>
    /// Runs until a human unit acts and the order row stands still: the battle waits for a tap.
    /// </summary>
    private void WaitForHuman()
    {
        // The battle waits for a tap once the front unit is human, the row has stopped animating,
        // and there is one icon for each of the next units (at most six). Assert.True turns a
        // false result from RunUntil into a failure.
        Assert.True(Host.RunUntil(() => Controller.IsHuman(Head.Side) && !Scene.Field<UnitOrderUI>(_core, "_unitOrderUI").Processing
                                        && Icons.Count == Controller.GetNextUnitsInOrder(6).Count));
    }

    private void AssertRowShowsOrder()
    {
        // The icons are sorted by where their target stands in the order, so their list order does
        // not matter. An icon whose target is not in the order gets index -1, sorts first and
        // makes the comparison fail.
        Assert.Equal(Controller.GetNextUnitsInOrder(6), Icons.Select(x => x.Target).OrderBy(x => Controller.GetNextUnitsInOrder(6).IndexOf(x)));
    }

    [Fact]
    public void Start_BuildsBothSidesInInitiativeOrderWithCameraAndColliders()
    {
        StartBattle(500);
        // Seven battle units: the two boss units plus five on the human side.
        Assert.Equal(7, Units.Count);
        Assert.False(Controller.IsHuman(Side.Left));
        Assert.True(Controller.IsHuman(Side.Right));
        Assert.Equal(new[] { 14, 11, 10, 10, 10, 8 }, Controller.GetNextUnitsInOrder(6).Select(x => x.Unit.Data.Initiative));
        Assert.Equal(new Vector3(0, 10, -10), BattleCore.BattleCamera.transform.position);
        Assert.Equal(60f, BattleCore.BattleCamera.fieldOfView);
        foreach (UnitCombatController unit in Units)
        {
            RaycastHit hit;
            // A ray from 5 above each unit, pointing down, 10 long and limited to layer mask 1,
            // has to hit that unit's own collider, so each unit can be tapped where it stands.
            Assert.True(Physics.Raycast(new Ray(unit.View.transform.position + Vector3.up * 5, Vector3.down), out hit, 10f, 1));
            Assert.Same(unit.View.gameObject, hit.collider.gameObject);
        }
    }

    [Fact]
    public void Order_AiActsAndTheRowMovesOn_TheActingIconLeavesWhenMoreThanSix()
    {
        StartBattle(500);
        // The private normal scale is set to one, so the enlarged front icon reads exactly 1.1 and
        // the others read 1.
        typeof(UnitOrderUI).GetField("_normalScale", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Scene.Field<UnitOrderUI>(_core, "_unitOrderUI"), Vector3.one);
        WaitForHuman();
        // The front icon is enlarged, the others keep the normal scale.
        Assert.Equal(new[] { 1.1f, 1f, 1f, 1f, 1f, 1f }, Icons.OrderBy(x => Controller.GetNextUnitsInOrder(6).IndexOf(x.Target)).Select(x => (float)System.Math.Round(x.transform.localScale.x, 3)));
        // Both boss units have acted and gone to the back, out of the first five.
        Assert.Equal(Side.Left, Controller.GetNextUnitsInOrder(6)[5].Unit.Side);
        Assert.Equal(6, Icons.Count);
        AssertRowShowsOrder();
        // The icon of the human unit now acting. Once it has acted, with more than six units in
        // line, its icon is expected to be destroyed.
        UnitOrderUIItem leaving = Icons.First(x => x.Target.Unit == Head);
        List<UnitOrderUIItem> kept = Icons.Where(x => x != leaving).ToList();
        // Tapping an enemy while a human acts attacks it, as the tap test shows, so this ends the
        // human's turn.
        Tap(Unit("boss_mutant", Side.Left));
        Host.RunUntil(() => Head != leaving.Target.Unit);
        WaitForHuman();
        // Unity's equality makes a destroyed object compare equal to null, so this proves that the
        // icon was destroyed rather than moved.
        Assert.True(leaving == null);
        Assert.Equal(6, Icons.Count);
        // The other five icons survive as the same objects, so only the leaving icon was replaced.
        Assert.Subset(new HashSet<UnitOrderUIItem>(Icons), new HashSet<UnitOrderUIItem>(kept));
        AssertRowShowsOrder();
    }

    [Fact]
    public void Order_WhenAllFit_TheActingIconIsReorderedToTheBack()
    {
        // Only squad 3 defends, so with the two boss units the row holds four icons and every unit
        // fits.
        StartBattle(500, true);
        WaitForHuman();
        Assert.Equal(4, Icons.Count);
        UnitCombatController acting = Head;
        List<UnitOrderUIItem> before = Icons.ToList();
        Tap(Unit("boss_spawn", Side.Left));
        Host.RunUntil(() => Head != acting);
        WaitForHuman();
        Assert.Equal(acting, Controller.GetNextUnitsInOrder(6).Last().Unit);
        // The same icon objects are present before and after the turn: the acting unit's icon is
        // moved to the back, not rebuilt.
        Assert.Equal(new HashSet<UnitOrderUIItem>(before), new HashSet<UnitOrderUIItem>(Icons));
        AssertRowShowsOrder();
    }

    [Fact]
    public void Tap_OnEnemyWhileHumanActsAttacksIt_OnAllyDoesNothing()
    {
        StartBattle(500);
        WaitForHuman();
        UnitCombatController acting = Head;
        UnitCombatController ally = Units.First(x => x.Side == acting.Side && x != acting);
        int allyDamage = ally.Data.Damage;
        // Tapping an ally must neither end the turn nor change the ally's Damage, even after a
        // second of play.
        Tap(ally);
        Host.RunSeconds(1f);
        Assert.Same(acting, Head);
        Assert.Equal(allyDamage, ally.Data.Damage);
        UnitCombatController enemy = Unit("boss_mutant", Side.Left);
        Tap(enemy);
        Assert.True(Host.RunUntil(() => Head != acting));
        // One attack leaves the mutant's Damage at -20 with the fixed seed.
        Assert.Equal(-20, enemy.Data.Damage);
    }

    [Fact]
    public void LongPress_ShowsTimerThenReadOnlyCard_OncePerPress()
    {
        StartBattle(500);
        WaitForHuman();
        GameObject view = Unit("boss_mutant", Side.Left).View.gameObject;
        InterfaceManager ui = BattleCore.InterfaceManager;
        // The press is held. After 0.5 s only the timer indicator shows. By 1.1 s the indicator is
        // gone and the unit card is open.
        view.SendMessage("OnPress", true);
        Host.RunSeconds(0.5f);
        Assert.True(ui.LongPressIndicator.IsVisible);
        Assert.False(ui.InterfaceOpened);
        Host.RunSeconds(0.6f);
        Assert.False(ui.LongPressIndicator.IsVisible);
        WindowUnitInfo card = ui.GetInterface<WindowUnitInfo>();
        Assert.NotNull(card);
        // The card is closed while the press is still held. Two more seconds without a reopen
        // prove that one press opens the card only once.
        card.StartCoroutine(card.Close());
        Host.RunSeconds(2f);
        Assert.False(ui.InterfaceOpened);
        // Releasing and pressing again starts a new press, which opens the card again after 1.1 s.
        view.SendMessage("OnPress", false);
        view.SendMessage("OnPress", true);
        Host.RunSeconds(1.1f);
        Assert.NotNull(ui.GetInterface<WindowUnitInfo>());
    }

    [Fact]
    public void Camera_PansWithinBordersButNotFromTheUi_PinchesBetweenLimits_DoubleTapReturns()
    {
        StartBattle(500);
        WaitForHuman();
        Camera camera = BattleCore.BattleCamera;
        // A stroke that starts on a UI button, in front of the UI camera, does not pan the field.
        var button = new GameObject("Button");
        // The button sits on the "2D" layer, which the UI camera sees, so a stroke that starts
        // over it is taken by the UI and not by the battle camera.
        button.layer = LayerMask.NameToLayer("2D");
        button.transform.position = new Vector3(0, -100, 20);
        button.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
        for (int x = 1100; x >= 100; x -= 100)
        {
            Host.SetTouches(new Vector2(x, 360));
            Host.Step();
        }
        Host.SetTouches();
        Host.RunSeconds(0.5f);
        Assert.Equal(new Vector3(0, 10, -10), camera.transform.position);
        button.SetActive(false);
        // With the button off, four right-to-left strokes across the screen each pan the camera,
        // until it stops at the border.
        for (int stroke = 0; stroke < 4; stroke++)
        {
            for (int x = 1100; x >= 100; x -= 100)
            {
                Host.SetTouches(new Vector2(x, 360));
                Host.Step();
            }
            Host.SetTouches();
            Host.RunSeconds(0.5f);
        }
        // At the widest view the borders are MaxSize's: x within -3..3.
        Assert.Equal(3f, camera.transform.position.x, 3);
        // Two touches move apart symmetrically around x 640, from 0 to 1200 pixels, in steps of
        // 100. This pinch zooms in until the field of view stops at its lower limit of 30.
        for (int spread = 0; spread <= 1200; spread += 100)
        {
            Host.SetTouches(new Vector2(640 - spread / 2, 360), new Vector2(640 + spread / 2, 360));
            Host.Step();
        }
        Host.SetTouches();
        Host.RunSeconds(0.5f);
        Assert.Equal(30f, camera.fieldOfView);
        // Two single-frame taps make a double tap, which brings back the starting field of view of
        // 60 and the starting position.
        for (int tap = 0; tap < 2; tap++)
        {
            Host.SetTouches(new Vector2(640, 360));
            Host.Step();
            Host.SetTouches();
            Host.Step();
        }
        Host.RunSeconds(1f);
        Assert.Equal(60f, camera.fieldOfView);
        Assert.Equal(new Vector3(0, 10, -10), camera.transform.position);
    }

    [Fact]
    public void ActionCamera_OnlyBetweenDifferentEchelons_HidingReturnsToTheViewBefore()
    {
        StartBattle(500);
        WaitForHuman();
        BattleCamera camera = BattleCamera.Instance;
        UnitCombatController mutant = Unit("boss_mutant", Side.Left);
        UnitCombatController spawn = Unit("boss_spawn", Side.Left);
        // The human front-echelon unit in the same row (same z) as the mutant. It is one echelon
        // ahead of the boss, so it stands in a different echelon, while the spawn shares the
        // mutant's echelon.
        UnitCombatController front = Units.First(x => x.Side == Side.Right && x.Data.XmlData.Echelon == 0
                                                      && x.View.transform.position.z == mutant.View.transform.position.z);
        Assert.Equal(mutant.Echelon, spawn.Echelon);
        Assert.Equal(1, front.Echelon - mutant.Echelon);
        AbilityInfo attack = mutant.Data.Abilities[0];
        // Picks the first seed whose first Random.Range(0f, 1f) draw is at most 0.25. Re-seeding
        // with it before each ShowActionCamera makes that draw repeat, so the two calls differ
        // only in the target's echelon.
        int seed = Enumerable.Range(0, 100).First(s => { Random.InitState(s); return Random.Range(0f, 1f) <= 0.25f; });
        // Hidden again, the camera goes back to where it was before.
        var panned = new Vector3(2, 10, -10);
        BattleCore.BattleCamera.transform.position = panned;
        Random.InitState(seed);
        camera.StartCoroutine(camera.ShowActionCamera(mutant.View, front.View, attack));
        Assert.True(camera.IsInActionMode);
        Assert.True(Host.RunUntil(() => !BattleCamera._zoomprocess));
        camera.HideActionCamera();
        Assert.True(Host.RunUntil(() => !camera.IsInActionMode));
        Assert.Equal(panned, BattleCore.BattleCamera.transform.position);
        Random.InitState(seed);
        camera.StartCoroutine(camera.ShowActionCamera(mutant.View, spawn.View, attack));
        // The target shares the attacker's echelon, so the action camera does not start and no
        // zoom runs, even right after the call.
        Assert.False(camera.IsInActionMode);
        Assert.False(BattleCamera._zoomprocess);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void End_SquadsTakeLossesAndXp_BossDamageReachesMegaBossWhicheverWayTheWinScreenIsLeft_TapsAfterAreDropped(bool exit)
    {
        // With boss health 20, one tap on the mutant kills it, and a tap on the spawn then ends
        // the battle with a win.
        Squad boss = StartBattle(20);
        WaitForHuman();
        UnitCombatController mutant = Unit("boss_mutant", Side.Left);
        Tap(mutant);
        Assert.True(Host.RunUntil(() => !mutant.Data.IsAlive));
        WaitForHuman();
        List<UnitCombatController> humans = Units.Where(x => x.Side == Side.Right).ToList();
        // Captured while the battle is running, so that after the win screen the test can show a
        // late tap on a human unit throws nothing.
        UnitTouchReciever reciever = humans[0].View.GetComponent<UnitTouchReciever>();
        Tap(Unit("boss_spawn", Side.Left));
        Assert.True(Host.RunUntil(() => BattleCore.InterfaceManager.GetInterface<WinScreen>() != null));
        if (exit)
        {
            BattleCore.InterfaceManager.GetInterface<WinScreen>().OnExitClick();
            // Exit leaves for the main menu at once. Confirm unloads the battle scene, which
            // clears both the core and the static controller.
            Assert.Equal("1-MainMenu", Application.loadedLevelName);
        }
        else
        {
            BattleCore.InterfaceManager.GetInterface<WinScreen>().onConfirmClick();
            Assert.True(Host.RunUntil(() => _core == null));
            Assert.Null(BattleCore.BattleController);
        }
        Assert.False(MegaBoss.PlayerInBattle);
        Assert.True(MegaBoss._showMegaBossResult);
        Assert.True(MegaBoss._showMegaBossButton);
        // The mutant's -20 Damage from the battle is reported to MegaBoss, whichever button left
        // the win screen.
        Assert.Equal(-20, MegaBoss.megabossdamage);
        Assert.False(boss.Alive);
        foreach (UnitCombatController unit in humans)
        {
            // Each human battle unit is matched to its squad unit by index. The Damage taken in
            // battle is copied back, and experience has grown past the value the battle started
            // with.
            UnitData squadUnit = unit.Squad.Units.Single(x => x.Index == unit.Data.Index);
            Assert.Equal(unit.Data.Damage, squadUnit.Damage);
            Assert.True(squadUnit.XmlData.Exp > unit.Data.XmlData.Exp);
        }
        Assert.All(MapCore.Map.HumanPlayer.Squads.SelectMany(x => x.Units), x => Assert.True(x.IsAlive));
        reciever.OnPress(true);
        Assert.Null(Record.Exception(() => reciever.OnClick()));
    }
}
