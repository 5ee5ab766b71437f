/*
 * Runs the server link, the boss panel and the unit card against a stub game server compiled once
 * per run and started per test as a dotnet process on the configured port, or against no server or
 * a hand-made listener. Tests seed records with Request, wire a fresh Server into the panel
 * through Boss, and step frames with Wait or Host.RunSeconds until replies from network threads
 * land. Statics on MegaBoss and Server are set before Boss or between frames, and Dispose tears
 * down in a fixed order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The server link (Server, Sender) against the game-server stand-in, run as its own process,
/// and what rides on it: the mega-boss panel and the unit card's coins and exp boost.
/// </summary>
public class ServerTests : IDisposable
{
    /// <summary>
    /// Lazy builds the stub at most once per test process, on the first StartGameServer; later
    /// tests reuse the same dll.
    /// </summary>
    static readonly Lazy<string> GameServerDll = new Lazy<string>(() => Build());
    static readonly Server.Settings Settings = DataBase.Load<Server.Settings>("ServerSettings");
    Process _gameServer;

    /// <summary>
    /// CallerFilePath fills self with this source file's path, so the stub project is found
    /// relative to the tests folder; the returned path follows the artifacts layout of bin, project
    /// name, then configuration.
    /// </summary>
    static string Build([CallerFilePath] string self = "")
    {
        string output = Directory.CreateTempSubdirectory("game-server").FullName;
        string project = Path.Combine(Path.GetDirectoryName(self), "..", "stubs", "GameServer", "GameServer.csproj");
        Process build = Process.Start("dotnet", $"build \"{project}\" --artifacts-path \"{output}\" -nologo -v q");
        build.WaitForExit();
        return Path.Combine(output, "bin", "GameServer", "debug", "GameServer.dll");
    }

    void StartGameServer()
    {
        _gameServer = Process.Start(new ProcessStartInfo("dotnet", $"\"{GameServerDll.Value}\" {Settings.Port}") { RedirectStandardOutput = true });
        // ReadLine blocks until the stub prints its first line, so the port is listening before
        // any test connects.
        Assert.Contains("listening", _gameServer.StandardOutput.ReadLine());
    }

    /// <summary>
    /// The test's own request straight to the stand-in.
    /// </summary>
    static string Request(string text)
    {
        // One connection per request; ReadToEnd returns only when the stub closes it, so the reply
        // is complete on return.
        using (var client = new TcpClient(Settings.Address, Settings.Port))
        {
            client.GetStream().Write(Encoding.UTF8.GetBytes(text));
            return new StreamReader(client.GetStream()).ReadToEnd();
        }
    }

    /// <summary>
    /// The map scene with the boss panel (no battle under way) and the Server object, wired as the
    /// scene holds them; the panel's placeholder Server goes first, as it would start a sender too.
    /// </summary>
    static MegaBoss Boss()
    {
        // Set before the scene starts so the panel opens on its button, not on a battle result.
        MegaBoss._showMegaBossButton = true;
        MegaBoss._showMegaBossResult = false;
        Scene.StartMap();
        MegaBoss boss = Host.Placeholder("MegaBoss").AddComponent<MegaBoss>();
        UnityEngine.Object.DestroyImmediate(boss.server.gameObject);
        GameObject server = Host.Placeholder("Server");
        server.tag = "Server";
        boss.server = server.AddComponent<Server>();
        return boss;
    }

    /// <summary>
    /// Runs frames in real time (replies come from other threads) until done.
    /// </summary>
    static void Wait(Func<bool> done, int seconds = 10)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        // Real-time deadline; each pass runs a frame and sleeps 20 ms so network threads can
        // deliver.
        while (!done() && DateTime.Now < end)
        {
            Host.Step();
            Thread.Sleep(20);
        }
        Assert.True(done());
    }

    static int Queued(Server server, BaseSender.MessageType type)
    {
        // Counts a snapshot of the sender's queue, skipping null entries.
        return Scene.Field<BaseSender>(server, "_sender").sockets.ToArray().Count(x => x != null && x.type == type);
    }

    /// <summary>
    /// The Server object goes, its send thread ends, then the stand-in stops.
    /// </summary>
    public void Dispose()
    {
        Host.Reset();
        // The pause lets the send thread end before the process is killed; the null checks cover
        // tests that never started the stub.
        Thread.Sleep(1500);
        _gameServer?.Kill();
        _gameServer?.WaitForExit();
    }

    [Fact]
    public void LineupReachesThePanelAndPrepareBuildsTheBossSquad()
    {
        StartGameServer();
        MegaBoss boss = Boss();
        // The lineup arrives on a network thread, so the test waits for the group name before
        // checking icon and health.
        Wait(() => boss.BossGroupName.text == "Tunnel horde");
        Assert.Equal("boss-mutant", boss.bossicon.spriteName);
        Assert.Equal("400", boss.bosshealth.text);
        // The boss squad sits at point 666, Wild faction, boss unit first with the panel's health
        // of 400.
        Squad bossSquad = MapCore.Map.GetPoint(666).Squads.Single();
        Assert.Equal(Faction.Wild, bossSquad.Player.Faction);
        Assert.Equal(new[] { "boss_mutant", "boss_spawn", "boss_spawn" }, bossSquad.Units.Select(x => x.UnitOriginalData.SystemName));
        Assert.Equal(400, bossSquad.Units[0].Health);
        var mobile = MapCore.Map.HumanPlayer.Squads.Where(x => x.SquadType != SquadType.Garissoned).ToList();
        Assert.NotEmpty(mobile);
        Assert.Equal(mobile, Scene.Field<System.Collections.Generic.List<Squad>>(boss, "preselectedDefenders"));

        // No mobile squad: the notice, and no try used.
        mobile.SelectMany(x => x.Units).ToList().ForEach(x => x.XmlData.CanMoveThisTurn = false);
        // Every mobile unit is frozen first, so GoToBattle refuses: tryindex stays put and the
        // confirm panel shows the localized notice at full alpha.
        boss.Prepare();
        int tries = MegaBoss.tryindex;
        boss.GoToBattle();
        Assert.Equal(tries, MegaBoss.tryindex);
        Assert.Equal(GlobalSettings.Localization["ui_boss_freshmeat"], Scene.Field<UILabel>(boss.server.accmag, "_confirmLabel").text);
        Assert.Equal(1f, Scene.Field<UIPanel>(boss.server.accmag, "_confirmPanel").alpha);
    }

    [Fact]
    public void HitAfterABattleShowsInTheLeaderboardHighestFirstAndStartWaitsForTheCountdown()
    {
        StartGameServer();
        // Rival's 300 is recorded before the panel starts, giving the leaderboard a second row.
        Request("hit$Rival$300");
        MegaBoss boss = Boss();
        MegaBoss.waitcount = 2;
        // A damage of -700 shows as 700; with waitcount at 2 the start button is disabled, and
        // three seconds later enabled.
        MegaBoss.megabossdamage = -700;
        MegaBoss._showMegaBossResult = true;
        Host.Step();
        Assert.Equal("700", boss.LastUserHit.text);
        Assert.Equal(1f, boss.MegaBossResult.alpha);
        Assert.False(boss.StartButton.enabled);
        Wait(() => boss.LeaderBord.text.Contains(Settings.Player));
        string n = Environment.NewLine;
        // The own player leads with 700 inside colour markup; an empty third entry prints as ":
        // 0".
        Assert.StartsWith($"1. [c][397D02]{Settings.Player}[-][/c]: 700{n}2. Rival: 300{n}3. : 0", boss.LeaderBord.text);
        Host.RunSeconds(3);
        Assert.True(boss.StartButton.enabled);
    }

    [Fact]
    public void RewardShowsOnceWhenTheEventHasEnded()
    {
        StartGameServer();
        // 500 against Rival's 900 in an ended event puts the player second; the 300-coin reward
        // fills the template and PlayerPrefs.
        Request($"hit${Settings.Player}$500");
        Request("hit$Rival$900");
        Request("end");
        MegaBoss.playerhavebenefit = false;
        MegaBoss boss = Boss();
        boss.MegaBossBenefitLabel.text = "Place {0}: {1} coins";
        int notices = 0;
        // The second notice comes an info period after closing and must not reopen the window.
        boss.server.OnRecieveMegaBossBenefit += () => notices++;
        Wait(() => notices == 1);
        Assert.Equal("Place 2: 300 coins", boss.MegaBossBenefitLabel.text);
        Assert.Equal(1f, boss.MegaBossBenefit.alpha);
        Assert.Equal(300, PlayerPrefs.GetInt("megabossbenefit"));
        boss.CloseBenefitWindow();
        Host.RunSeconds(Settings.InfoPeriod);
        Wait(() => notices == 2);
        Assert.Equal(0f, boss.MegaBossBenefit.alpha);
    }

    [Fact]
    public void CardShowsTheCoinsAndTheBoostSpendsThemOnTheServerOncePerPurchase_AlsoOnACardWithBack()
    {
        StartGameServer();
        // Credits exactly one boost's price, 50 coins.
        Request($"give${Settings.Player}$50");
        Server server = Boss().server;
        int replies = 0;
        server.OnRecieveUserCoins += () => replies++;
        UnitData unit = MapCore.Map.HumanPlayer.Squads[0].Units[0];
        var window = MapCore.InterfaceManager.ShowInterface<WindowUnitInfo>();
        window.Initialize(new UnitContext { Unit = unit, Action = UnitAction.ReadOnly }, false);
        TabUnitInfo card = Scene.Field<TabUnitInfo>(window, "_unitInfo");
        Wait(() => replies == 1);
        Assert.Equal("50", card.PremCoins.text);
        Assert.Equal("+1000 exp for 50 coins", card._boostLabel.text);

        int exp = unit.XmlData.Exp;
        // A paid boost adds 1000 exp and the reply shows the balance at 0.
        card.BoostExp();
        Wait(() => replies == 2);
        Assert.Equal(exp + 1000, unit.XmlData.Exp);
        Assert.Equal("0", card.PremCoins.text);

        // With 0 coins the boost still gets a reply but grants nothing.
        card.BoostExp();
        Wait(() => replies == 3);
        Assert.Equal(exp + 1000, unit.XmlData.Exp);
        Assert.Equal("0", card.PremCoins.text);

        // After the refused boost, a paid one grants its exp once.
        Request($"give${Settings.Player}$50");
        card.BoostExp();
        Wait(() => replies == 4);
        Assert.Equal(exp + 2000, unit.XmlData.Exp);

        // A card opened with back boosts too; the closed card no longer acts on a purchase.
        window.StartCoroutine(window.Close());
        UnitData other = MapCore.Map.HumanPlayer.Squads[0].Units[1];
        int otherExp = other.XmlData.Exp;
        window = MapCore.InterfaceManager.ShowInterface<WindowUnitInfo>();
        window.Initialize(new UnitContext { Unit = other, Action = UnitAction.ReadOnly }, true);
        Host.Step();
        Request($"give${Settings.Player}$50");
        Scene.Field<TabUnitInfo>(window, "_unitInfo").BoostExp();
        Wait(() => replies == 5);
        Assert.Equal(otherExp + 1000, other.XmlData.Exp);
        // Only the new card's unit gains; the first keeps exp + 2000, so the closed card ignored
        // the purchase.
        Assert.Equal(exp + 2000, unit.XmlData.Exp);
    }

    [Fact]
    public void RequestMadeWhileTheServerIsDownArrivesOnceItIsUp()
    {
        Server server = Boss().server;
        int replies = 0;
        server.OnRecieveUserCoins += () => replies++;
        // No stub runs, so the forced online flag must fall once the coins request fails, and no
        // reply comes in the next second.
        Server.isuseronline = true;
        server.infomag.GetUserCoins();
        Wait(() => !Server.isuseronline);
        Host.RunSeconds(1);
        Assert.Equal(0, replies);
        StartGameServer();
        // Once the stub is up, the held request goes through, the flag returns and the simple
        // queue empties.
        Wait(() => replies == 1 && Server.isuseronline && Queued(server, BaseSender.MessageType.simple) == 0);
    }

    [Fact]
    public void ReplyCutOffByAResetIsAskedForAgain_LongReplyKeepsCharactersSplitBetweenReads()
    {
        // In place of the game server: the first coins request is reset, the leaderboard names a
        // player whose two-byte letters straddle every 8192-byte read.
        string player = "a" + new string('\u0436', 10000);
        int coinRequests = 0;
        var listener = new TcpListener(IPAddress.Parse(Settings.Address), Settings.Port);
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    using (Socket client = listener.AcceptSocket())
                    {
                        // One Receive of up to 1024 bytes is taken as the whole request.
                        var buffer = new byte[1024];
                        string request = Encoding.UTF8.GetString(buffer, 0, client.Receive(buffer));
                        if (request.StartsWith("coins") && coinRequests++ == 0)
                        {
                            // Zero-timeout linger makes the close send a reset; continue still
                            // leaves the using block, closing the socket.
                            client.LingerState = new LingerOption(true, 0);
                            continue;
                        }
                        client.Send(Encoding.UTF8.GetBytes(request.StartsWith("coins") ? "coins$7" : request.StartsWith("leaders") ? "leaders$" + player + "$1" : ""));
                    }
                }
            }
            catch (SocketException)
            {
            }
        }) { IsBackground = true }.Start();
        try
        {
            Server server = Boss().server;
            int replies = 0;
            server.OnRecieveUserCoins += () => replies++;
            server.infomag.GetUserCoins();
            server.infomag.GetBossLeaderBoard();
            Wait(() => replies == 1 && server.BossLeaderBoardString != null);
            Assert.Equal(7, Server.useronlinecoins);
            // The reset request and its single retry.
            Assert.Equal(2, coinRequests);
            Assert.Equal(player + "$1", server.BossLeaderBoardString);
        }
        finally
        {
            // Frees the port for later tests and makes AcceptSocket throw SocketException, ending
            // the thread.
            listener.Stop();
        }
    }

    [Fact]
    public void LineupWithTooFewFieldsBuildsNoBossSquadAndLaterRepliesAreHandled()
    {
        Boss();
        // The reply is pushed straight into Server.responses and handled on the next frame; this
        // lineup has too few fields.
        Server.responses.Add("boss$2$Horde$boss_mutant$boss-mutant$400");
        Host.Step();
        lock (Host.Log)
        {
            // The exception only shows in Host.Log, scanned under its lock.
            Assert.Contains(Host.Log, x => x.Contains("IndexOutOfRangeException"));
        }
        Assert.Empty(MapCore.Map.GetPoint(666).Squads);
        Server.responses.Add("coins$5");
        Host.Step();
        // A later coins reply is still applied, so reply handling survived the failed lineup.
        Assert.Equal(5, Server.useronlinecoins);
    }

    [Fact]
    public void SecondBasicInfoIsNotQueuedWhileTheFirstIsPending()
    {
        Server server = Boss().server;
        // Two and a half info periods without a server let basic info come due repeatedly, yet
        // only one is queued, while both coins requests are.
        Host.RunSeconds(Settings.InfoPeriod * 2.5f);
        server.infomag.GetUserCoins();
        server.infomag.GetUserCoins();
        Assert.Equal(1, Queued(server, BaseSender.MessageType.basicInfo));
        Assert.Equal(2, Queued(server, BaseSender.MessageType.simple));
    }

    [Fact]
    public void FailedRequestsLowerTheConnectionQuality()
    {
        Boss();
        // From 9 attempts and 90 quality points, failures push the count to 11 or more while the
        // points stay 90; quality is their ratio to two places, 8.18 at 11.
        Server.connectioncount = 9;
        Server.connectionqualitytemp = 90;
        Wait(() => Server.connectioncount >= 11);
        // Reset and the pause stop further attempts so the count read below is final.
        Host.Reset();
        Thread.Sleep(1500);
        Assert.Equal(90, Server.connectionqualitytemp);
        Assert.Equal(Math.Round(90.0 / Server.connectioncount, 2), Server.connectionquality);
        Assert.False(Server.isuseronline);
    }

    [Fact]
    public void CheckMessagesAreDroppedWhenServersCheckIsOff()
    {
        StartGameServer();
        Server server = Boss().server;
        // With the check off, queued basic info and check messages drain, and an info period later
        // metro2Online is still false.
        Server.serverscheck = false;
        Wait(() => Queued(server, BaseSender.MessageType.basicInfo) + Queued(server, BaseSender.MessageType.check) == 0);
        Host.RunSeconds(Settings.InfoPeriod);
        Assert.False(Server.metro2Online);
        Server.serverscheck = true;
        // Turned back on, the check reaches the running stub within 25 seconds.
        Wait(() => Server.metro2Online, 25);
    }
}
