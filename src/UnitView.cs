using UnityEngine;

/// <summary>
/// A battle unit on the field: its collider takes the taps, the damage point frames the action camera
/// and the popup point places the long-press timer.
/// </summary>
public class UnitView : MonoBehaviour
{
    #region properties

    public UnitCombatController UnitController { get; private set; }

    public Transform DamageRecieverTransform { get; private set; }

    public Transform PopupTransform { get; private set; }

    #endregion

    #region methods

    public void Initialize(UnitCombatController unitController)
    {
        UnitController = unitController;
    }

    private void Awake()
    {
        var box = gameObject.AddComponent<BoxCollider>();
        box.center = Vector3.up;
        box.size = new Vector3(1f, 2f, 1f);
        DamageRecieverTransform = CreatePoint("DamageReciever", 1f);
        PopupTransform = CreatePoint("Popup", 2f);
    }

    private Transform CreatePoint(string pointName, float height)
    {
        Transform point = new GameObject(pointName).transform;
        point.SetParent(transform, false);
        point.localPosition = Vector3.up * height;
        return point;
    }

    #endregion
}
