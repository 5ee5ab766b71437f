// Stands in for the remote game server that the game's Server talks to: the players' coins, the
// boss event with its leaderboard and rewards, all kept in memory. It listens on loopback at the
// port given as the argument (else the one in GameServerSettings.xml) and answers one "$"-separated
// request a connection: it reads the request, writes the reply and closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Serialization;

public static class Program
{
    [XmlRoot("GameServerSettings")]
    public class Settings
    {
        public int Port { get; set; }

        public int EventSeconds { get; set; }

        public string Group { get; set; }

        [XmlElement("Boss")]
        public List<Boss> Lineup { get; set; }

        /// <summary>The reward by final place; places past the list get its last one.</summary>
        [XmlElement("Reward")]
        public List<int> Rewards { get; set; }
    }

    public class Boss
    {
        [XmlAttribute] public string SysName { get; set; }
        [XmlAttribute] public string Icon { get; set; }
        [XmlAttribute] public int Health { get; set; }
        [XmlAttribute] public int Time { get; set; }
        [XmlAttribute] public int Xp { get; set; }
        [XmlAttribute] public bool Main { get; set; }
    }

    static Settings _settings;
    static DateTime _eventEnd;
    static readonly Dictionary<string, int> _coins = new Dictionary<string, int>();
    static readonly Dictionary<string, int> _damage = new Dictionary<string, int>();

    public static void Main(string[] args)
    {
        using (var file = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "GameServerSettings.xml")))
            _settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(file);
        _eventEnd = DateTime.Now.AddSeconds(_settings.EventSeconds);
        var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : _settings.Port);
        listener.Start();
        Console.WriteLine("Game server stand-in listening on " + listener.LocalEndpoint);
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                try
                {
                    // The game sends its request and then waits for the reply, so the request ends
                    // where no more data is waiting.
                    NetworkStream stream = client.GetStream();
                    var buffer = new byte[8192];
                    var request = new StringBuilder();
                    do
                    {
                        int read = stream.Read(buffer, 0, buffer.Length);
                        if (read == 0)
                            break;
                        request.Append(Encoding.UTF8.GetString(buffer, 0, read));
                    }
                    while (stream.DataAvailable);
                    string reply = Answer(request.ToString().Split('$'));
                    Console.WriteLine(request + " -> " + reply);
                    byte[] data = Encoding.UTF8.GetBytes(reply);
                    stream.Write(data, 0, data.Length);
                }
                catch (IOException e)
                {
                    Console.WriteLine("Connection lost: " + e.Message);
                }
            }
        }
    }

    /// <summary>A request is its name, the player and the arguments.</summary>
    static string Answer(string[] request)
    {
        string player = request.Length > 1 ? request[1] : string.Empty;
        int coins = _coins.TryGetValue(player, out int c) ? c : 0;
        switch (request[0])
        {
        case "info":
            // The lineup while the event runs; after it, the player's reward and final place.
            if (DateTime.Now < _eventEnd)
                return "boss$" + _settings.Lineup.Count + "$" + _settings.Group + string.Concat(_settings.Lineup.Select(x =>
                    "$" + x.SysName + "$" + x.Icon + "$" + x.Health + "$" + x.Time + "$" + x.Xp + "$" + x.Main));
            if (!_damage.ContainsKey(player))
                return "none";
            int place = 1 + _damage.Values.Count(x => Math.Abs(x) > Math.Abs(_damage[player]));
            return "benefit$" + _settings.Rewards[Math.Min(place, _settings.Rewards.Count) - 1] + "$" + place;
        case "leaders":
            return "leaders" + string.Concat(_damage.Select(x => "$" + x.Key + "$" + x.Value));
        case "hit":
            _damage[player] = (_damage.TryGetValue(player, out int d) ? d : 0) + int.Parse(request[2]);
            return "ok";
        case "coins":
            return "coins$" + coins;
        case "buy":
            int price = int.Parse(request[3]);
            if (coins < price)
                return "coins$" + coins;
            _coins[player] = coins - price;
            return "bought$" + request[2];
        case "check":
            return "check";
        // Test hooks, sent only by the tests: give a player coins; end the boss event now.
        case "give":
            _coins[player] = coins + int.Parse(request[2]);
            return "coins$" + _coins[player];
        case "end":
            _eventEnd = DateTime.Now;
            return "ended";
        }
        return "unknown";
    }
}
