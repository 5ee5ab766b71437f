using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The battle scene's start: builds the battle that BattleManager handed over, runs it and at its end
/// destroys the scene's objects, so the map, loaded beneath, goes on. Its static properties hand out the
/// scene's parts.
/// </summary>
public class BattleCore : MonoBehaviour
{
    #region fields

    [SerializeField]
    private Camera _battleCamera;

    [SerializeField]
    private GameObject _uiCamera;

    [SerializeField]
    private Transform _uiRoot;

    [SerializeField]
    private UnitOrderUI _unitOrderUI;

    [SerializeField]
    private float _unitSpacing = 2f;

    #endregion

    #region properties

    public static Camera BattleCamera { get; private set; }

    public static GameObject UiCamera { get; private set; }

    public static BattleController BattleController { get; private set; }

    public static InterfaceManager InterfaceManager { get; private set; }

    #endregion

    #region methods

    private void Awake()
    {
        BattleCamera = _battleCamera;
        UiCamera = _uiCamera;
        // The UI camera stands apart from the field, so that its rays (BattleCamera.HasUITouch) meet the UI only.
        _uiCamera.transform.position = Vector3.down * 100f;
        _uiRoot.gameObject.layer = LayerMask.NameToLayer("2D");
        InterfaceManager = new InterfaceManager(_uiRoot);
        // The ground the camera pans over: its top at height 0.
        var ground = new GameObject("Ground");
        ground.layer = LayerMask.NameToLayer("CameraRay");
        ground.transform.SetParent(transform, false);
        var box = ground.AddComponent<BoxCollider>();
        box.center = Vector3.down * 0.5f;
        box.size = new Vector3(100f, 1f, 100f);
    }

    private void Start()
    {
        var units = new List<UnitCombatController>();
        foreach (KeyValuePair<Side, List<Squad>> side in BattleManager.Sides)
        {
            foreach (Squad squad in side.Value)
            {
                foreach (UnitData unit in squad.Units)
                {
                    units.Add(CreateUnit(unit, squad, side.Key, units));
                }
            }
        }
        BattleController = new BattleController(BattleManager.Sides, units, _unitOrderUI);
        _battleCamera.GetComponent<global::BattleCamera>().Initialize(DataBase.Load<CameraLevelSettings>("CameraLevelSettings"));
        StartCoroutine(Battle());
    }

    /// <summary>
    /// A pooled view with a copy of the unit, which the battle damages. The view stands in its echelon's
    /// column, facing the other side.
    /// </summary>
    private UnitCombatController CreateUnit(UnitData unit, Squad squad, Side side, List<UnitCombatController> placed)
    {
        var data = new UnitData(new UnitXMLData
        {
            Index = unit.Index,
            SystemName = unit.XmlData.SystemName,
            Exp = unit.XmlData.Exp,
            Echelon = unit.XmlData.Echelon,
            Damage = unit.Damage
        }, null, unit.MaxHealth);
        var view = Pool.Pull(Resources.Load<GameObject>("Units/" + data.XmlData.SystemName), transform).GetComponent<UnitView>();
        var controller = new UnitCombatController(data, squad, side, view);
        int slot = placed.Count(x => x.Side == side && x.Echelon == controller.Echelon);
        view.transform.position = new Vector3((controller.Echelon - (Constants.EchelonCount - 1) / 2f) * _unitSpacing, 0f, slot * _unitSpacing);
        view.transform.LookAt(view.transform.position + (side == Side.Left ? Vector3.right : Vector3.left));
        view.GetComponent<UnitTouchReciever>().Initialize(controller);
        return controller;
    }

    private IEnumerator Battle()
    {
        yield return StartCoroutine(BattleController.Run());
        BattleController = null;
        Destroy(gameObject);
    }

    #endregion
}
