using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The link to the game server, on the scene object tagged "Server" that lives across scenes.
/// Requests go out through a BaseSender; Update turns the replies it collects into the state and
/// events below. Requests and replies are "$"-separated texts whose first field names them.
/// </summary>
public class Server : MonoBehaviour
{
    #region nested types

    /// <summary>
    /// Resources/ServerSettings: where the game server is, who the player is and the coin prices.
    /// </summary>
    [XmlRoot("ServerSettings")]
    public class Settings
    {
        public string Address { get; set; }

        public int Port { get; set; }

        public string Player { get; set; }

        /// <summary>
        /// Seconds between two basic info requests.
        /// </summary>
        public float InfoPeriod { get; set; }

        public bool ServersCheck { get; set; }

        [XmlElement("Price")]
        public List<Price> Prices { get; set; }
    }

    public class Price
    {
        [XmlAttribute]
        public Metro2033Product Product { get; set; }

        [XmlAttribute]
        public int Coins { get; set; }
    }

    #endregion

    #region fields

    public static bool applicationrunning;
    public static bool isuseronline;
    public static bool serverscheck;
    public static bool canSendAnalyticsAndGlobalMessage;
    public static List<string> responses = new List<string>();
    public static int connectioncount;
    public static double connectionqualitytemp;
    public static double connectionquality;
    public static int userbenefitforboss;
    public static int userbenefitforbossfinalplace;
    public static int useronlinecoins;

    [SerializeField]
    private AccountsManager _accmag;

    [SerializeField]
    private GameObject _chat;

    private Settings _settings;
    private IPEndPoint _endPoint;
    private BaseSender _sender;
    private bool _checkSent;

    public event Action OnRecieveMegaBoss = delegate { };
    public event Action OnRecieveBossLeaderBoard = delegate { };
    public event Action OnRecieveMegaBossBenefit = delegate { };
    public event Action OnRecieveUserCoins = delegate { };
    public event Action OnRecievePurchaseItemSuccessfull = delegate { };

    #endregion

    #region properties

    /// <summary>
    /// The game server answered the last request.
    /// </summary>
    public static bool metro1Online
    {
        get { return isuseronline; }
    }

    /// <summary>
    /// The servers check was answered within one info period.
    /// </summary>
    public static bool metro2Online { get; private set; }

    /// <summary>
    /// The boss lineup: "boss", count, group name, then six fields a unit.
    /// </summary>
    public string BossString { get; private set; }

    /// <summary>
    /// The leaderboard: a name, then damage and name alternating.
    /// </summary>
    public string BossLeaderBoardString { get; private set; }

    public AccountsManager accmag
    {
        get { return _accmag; }
    }

    public InfoManager infomag { get; private set; }

    public ServerPurchaseManager purchasemag { get; private set; }

    #endregion

    #region methods

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _settings = DataBase.Load<Settings>("ServerSettings");
        _endPoint = new IPEndPoint(IPAddress.Parse(_settings.Address), _settings.Port);
        serverscheck = _settings.ServersCheck;
        metro2Online = false;
        responses.Clear();
        infomag = new InfoManager(this);
        purchasemag = new ServerPurchaseManager(_settings.Prices);
        applicationrunning = true;
        _sender = new BaseSender();
        _sender.Init();
    }

    private void Start()
    {
        StartCoroutine(RequestInfo());
    }

    /// <summary>
    /// Each period the basic info (the boss lineup, or the reward once the event is over) and a
    /// servers check. A check still unanswered a period later marks the servers offline.
    /// </summary>
    private IEnumerator RequestInfo()
    {
        while (true)
        {
            if (_checkSent)
            {
                metro2Online = false;
            }
            _checkSent = true;
            Send(BaseSender.MessageType.basicInfo, "info");
            Send(BaseSender.MessageType.check, "check");
            yield return new WaitForSeconds(_settings.InfoPeriod);
        }
    }

    /// <summary>
    /// Queues a request: its name, the player and the arguments.
    /// </summary>
    public void Send(BaseSender.MessageType type, string request, params object[] args)
    {
        string text = string.Join("$", new object[] { request, _settings.Player }.Concat(args));
        _sender.AddConnectionToPool(new ServerMessage(_endPoint, Encoding.UTF8.GetBytes(text), type));
    }

    public void ChatTrigger()
    {
        _chat.SetActive(!_chat.activeSelf);
    }

    private void Update()
    {
        // A reply leaves the list before it is handled, so one whose handler throws is not
        // handled again.
        while (responses.Count > 0)
        {
            string text;
            lock (responses)
            {
                text = responses[0];
                responses.RemoveAt(0);
            }
            string[] reply = text.Split('$');
            switch (reply[0])
            {
            case "boss":
                BossString = text;
                OnRecieveMegaBoss();
                break;
            case "leaders":
                BossLeaderBoardString = string.Join("$", reply.Skip(1));
                OnRecieveBossLeaderBoard();
                break;
            case "benefit":
                userbenefitforboss = int.Parse(reply[1]);
                userbenefitforbossfinalplace = int.Parse(reply[2]);
                OnRecieveMegaBossBenefit();
                break;
            case "coins":
                useronlinecoins = int.Parse(reply[1]);
                OnRecieveUserCoins();
                break;
            case "bought":
                OnRecievePurchaseItemSuccessfull();
                break;
            case "check":
                _checkSent = false;
                metro2Online = true;
                break;
            }
        }
    }

    /// <summary>
    /// The send thread ends once the game quits or the Server object is gone.
    /// </summary>
    private void OnApplicationQuit()
    {
        applicationrunning = false;
    }

    private void OnDestroy()
    {
        applicationrunning = false;
    }

    #endregion
}
