/*
 * Sets up the map scene in Awake: it loads the map data, builds the shared helpers from it, then
 * adds the Map component and initializes it. Everything is published through static properties, so
 * other code reaches the map, quests, interfaces, camera and loaders without holding references.
 * Start then points the GUI at the human player, begins that player's turn and shows the
 * interface.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The map scene's start: builds the map from Resources/Map and starts the human's first turn. Its
/// static properties hand out the scene's parts.
/// </summary>
public class MapCore : MonoBehaviour
{
    #region fields

    [SerializeField]
    private MapGUI _mapGui;

    #endregion

    #region properties

    public static Map Map { get; private set; }

    public static InterfaceManager InterfaceManager { get; private set; }

    public static QuestManager QuestManager { get; private set; }

    public static IndexGenerator IndexGenerator { get; private set; }

    public static MapCameraControlls MapCamera { get; private set; }

    public static MapColorPalette MapColorPalette { get; private set; }

    public static NewsManager NewsManger { get; private set; }

    public static ResourceLoader ResourceLoader { get; private set; }

    public static StationBlockManager StationBlockManager { get; private set; }

    #endregion

    #region methods

    private void Awake()
    {
        MapData data = DataBase.Load<MapData>("Map");
        ResourceLoader = new ResourceLoader();
        // Quests come before the Map, whose TurnNumber reads the quest data context.
        QuestManager = new QuestManager(data.Quests);
        // New indices continue past the highest squad and unit Index in the data; Max throws when
        // there are no squads or no units.
        IndexGenerator = new IndexGenerator(data.Squads.Max(x => x.Index), data.Squads.SelectMany(x => x.Units).Max(x => x.Index));
        MapColorPalette = new MapColorPalette(data.Lines);
        NewsManger = new NewsManager(data.News);
        StationBlockManager = new StationBlockManager(data.BlockedPoints);
        InterfaceManager = new InterfaceManager(_mapGui.transform);
        MapCamera = _mapGui.MapCameraControlls;
        Map = gameObject.AddComponent<Map>();
        // Initialize loads prefabs through MapCore.ResourceLoader, so it must run after the
        // statics above are set.
        Map.Initialize(data, _mapGui);
    }

    private void Start()
    {
        Player human = Map.HumanPlayer;
        _mapGui.SetToPlayer(human);
        _mapGui.OnPlayerTurnStart(human);
        // ShowInterface is a coroutine, so it is started on the GUI object.
        _mapGui.StartCoroutine(_mapGui.ShowInterface());
        _mapGui.CheckNewsBubble();
    }

    #endregion
}
