/*
 * Animates the battle turn-order strip, a row of icons with one icon per upcoming unit, kept in
 * step with the BattleController queue. UpdateQueue compares the new order with the last one it
 * stored. It lifts departing and reshuffled icons by _vOffset, slides the others sideways, and
 * drops new and reshuffled icons into their columns. Only then does it store the new order, and
 * _processing stays true for the whole run. Every movement goes through MoveIcon, and
 * ResizeRoutine reuses UpdateQueue to change the column spacing. Start must run before any update,
 * because it creates _oldOrder and records the normal spacing and speed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitOrderUI : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Every live icon; UpdateQueue adds and removes entries and matches them to queue entries
    /// through each icon's Target.
    /// </summary>
    [SerializeField]
    private List<UnitOrderUIItem> _icons = new List<UnitOrderUIItem>();

    [SerializeField]
    private UnitOrderUIItem _iconPrefab;

    [SerializeField]
    private Transform _startPosition;

    [SerializeField]
    private Transform _firstItemPosition;

    /// <summary>
    /// Number of upcoming units requested from the battle controller, and so the most columns
    /// shown.
    /// </summary>
    [SerializeField]
    private int _size = 6;

    /// <summary>
    /// Column spacing: column i sits at _startPosition plus i times _hOffset to the right.
    /// </summary>
    [SerializeField]
    private float _hOffset;

    /// <summary>
    /// How far icons rise while leaving or re-entering the row.
    /// </summary>
    [SerializeField]
    private float _vOffset;

    /// <summary>
    /// Speeds are in local units per second; a move's time is distance divided by speed, e.g. 200
    /// units at 500 takes 0.4 s.
    /// </summary>
    [SerializeField]
    private float _moveSpeedHorizontal = 500f;

    [SerializeField]
    private float _moveSpeedVertical = 800f;

    [SerializeField]
    private Interpolate.EaseType _easing = Interpolate.EaseType.EaseInOutCubic;

    [SerializeField]
    private float _minizeFactor = 1.1f;

    [SerializeField]
    private float _maximizeFactor = 0.75f;

    /// <summary>
    /// Scale given to icons sliding into a non-head column; the head icon gets 1.1 times this.
    /// </summary>
    [SerializeField]
    private Vector3 _normalScale;

    private int _startDepth = 150;

    private int _depthStep = 5;
    private float _normalHOffset;
    private float _normalSpeed;

    /// <summary>
    /// Queue seen by the last completed UpdateQueue; null until Start runs.
    /// </summary>
    private List<BattleController.OrderPair> _oldOrder;

    private bool _processing;

    private bool _minimized;

    /// <summary>
    /// Counts queue updates that moved icons in the campaign at index 1; reset in Awake because a
    /// static value outlives the component.
    /// </summary>
    public static int battlestepcount = 0;
    #endregion
    #region Properties
    /// <summary>
    /// True while UpdateQueue runs, letting callers wait before asking for another update.
    /// </summary>
    public bool Processing
    {
        get { return _processing; }
    }

    #endregion
    #region Methods
    private void Awake()
    {
        battlestepcount = 0;
    }
    public void Start()
    {
        _oldOrder = new List<BattleController.OrderPair>();
        _normalHOffset = _hOffset;
        _normalSpeed = _moveSpeedHorizontal;

    }

    public void Resize()
    {
        StartCoroutine(ResizeRoutine());
    }

    /// <summary>
    /// Toggles between compact spacing (2.5% of normal, e.g. 100 becomes 2.5) and normal spacing.
    /// It then runs UpdateQueue with forceMoveRight, so every icon slides to its new column at
    /// triple horizontal speed. The speed is restored only after that run ends.
    /// </summary>
    public IEnumerator ResizeRoutine()
    {
        _minimized = !_minimized;

        _moveSpeedHorizontal = _normalSpeed*3;

        if (_minimized)
        {
            _hOffset = _normalHOffset*0.025f;
        }
        else
        {
            _hOffset = _normalHOffset;
        }


        yield return StartCoroutine(UpdateQueue(true));
        _moveSpeedHorizontal = _normalSpeed;
    }

    public IEnumerator UpdateQueue(bool forceMoveRight = false)
    {
        UnitOrderUIItem firstOld = null;
        _processing = true;

        List<BattleController.OrderPair> newOrder = BattleCore.BattleController.GetNextUnitsInOrder(_size);

        // A deferred query, enumerated only in the spawn loop while _oldOrder still holds the
        // previous order; the set operations here use the OrderPair type's own equality.
        IEnumerable<BattleController.OrderPair> toSpawnList = newOrder.Except(_oldOrder);

        List<BattleController.OrderPair> keepList = newOrder.Intersect(_oldOrder).ToList();

        // Icons whose unit has left the queue.
        List<UnitOrderUIItem> deleteList = _icons.Where(x => newOrder.All(y => y != x.Target)).ToList();

        if (_oldOrder.Count > 0)
        {
            // The icon of the unit that headed the previous order and has now left; instead of
            // lifting, it later slides out to the left.
            firstOld = deleteList.FirstOrDefault(x => x.Target == _oldOrder[0]);
        }

        // Kept units whose index grew: their icons are lifted, jumped to the new column while
        // raised, then dropped back in the final phase.
        List<BattleController.OrderPair> moveLeftList = keepList.Where(x => _oldOrder.IndexOf(x) < newOrder.IndexOf(x)).ToList();

        List<UnitOrderUIItem> moveLeftIconList = _icons.Where(x => moveLeftList.Any(y => x.Target == y)).ToList();

        List<UnitOrderUIItem> moveList = new List<UnitOrderUIItem>();
        moveList.AddRange(deleteList);
        moveList.AddRange(moveLeftIconList);
        if (firstOld != null)
        {
            moveList.Remove(firstOld);
        }

        float time = 0;

        if (moveList.Count > 0)
        {
            // Vertical moves take |_vOffset| / _moveSpeedVertical seconds, e.g. 80 / 800 = 0.1 s.
            time = Mathf.Abs(_vOffset/_moveSpeedVertical);
            foreach (UnitOrderUIItem icon in moveList)
            {
                StartCoroutine(MoveIcon(icon.transform, time, icon.transform.localPosition + Vector3.up*_vOffset, icon.transform.localRotation, icon.transform.localScale));
            }

            yield return new WaitForSeconds(time);

            // Deleted icons are destroyed only after the lift ends, except firstOld, which is
            // still needed for its exit slide.
            foreach (UnitOrderUIItem icon in deleteList)
            {
                if (firstOld != null)
                {
                    if (icon == firstOld)
                    {
                        continue;
                    }
                }

                _icons.Remove(icon);
                icon.DestroyItem();
            }

            foreach (UnitOrderUIItem icon in moveLeftIconList)
            {
                icon.transform.localPosition = _startPosition.localPosition + Vector3.right*_hOffset*newOrder.IndexOf(icon.Target) + Vector3.up*_vOffset;
            }
        }

        // Kept units whose index shrank slide horizontally without lifting; with forceMoveRight
        // every icon slides instead and keeps its rotation.
        List<BattleController.OrderPair> moveRightList = keepList.Where(x => _oldOrder.IndexOf(x) > newOrder.IndexOf(x)).ToList();

        if (!forceMoveRight)
        {
            moveList = _icons.Where(x => moveRightList.Any(y => x.Target == y)).ToList();
        }
        else
        {
            moveList = new List<UnitOrderUIItem>();
            moveList.AddRange(_icons);
        }
        if (firstOld != null && !moveList.Contains(firstOld))
        {
            moveList.Add(firstOld);
        }

        if (moveList.Count > 0)
        {
            // In the campaign at index 1, the 4th and 8th updates that move icons start tutorial
            // steps 6 and 7.
            if (MenuLoader.CampaignIndex == 1)
            {
                UnitOrderUI.battlestepcount++;
                if (UnitOrderUI.battlestepcount == 4)
                {
                    TutoralObject.StartTutfrom(6);
                }
                if (UnitOrderUI.battlestepcount == 8)
                {
                    TutoralObject.StartTutfrom(7);
                }
            }


            var maxWaitTime = 0f;

            foreach (UnitOrderUIItem icon in moveList)
            {

                // firstOld exits to one normal spacing left of the head slot, and other icons go
                // to their column. Whichever icon now heads the queue is sent to
                // _firstItemPosition below.
                Vector3 toPos = firstOld != null && icon == firstOld
                    ? _firstItemPosition.localPosition - Vector3.right*_normalHOffset
                    : _startPosition.localPosition + Vector3.right*_hOffset*newOrder.IndexOf(icon.Target);

                Quaternion rotation = forceMoveRight ? icon.transform.localRotation : GenerateRandomRotation();
                // All icons share one speed, so farther icons take longer, and the wait below uses
                // the longest time.
                time = (icon.transform.localPosition - toPos).magnitude/_moveSpeedHorizontal;

                if (time > maxWaitTime)
                {
                    maxWaitTime = time;
                }

                if (firstOld != null && icon != firstOld)
                {
                    icon.SetDepth(_startDepth);
                }

                else if (firstOld != null && icon == firstOld)
                {
                    // firstOld fades through its hide tween while sliding out and is destroyed
                    // once every slide has finished.
                    firstOld.HideItem();
                }

                // newOrder[0] is read here and below, so these steps rely on the queue holding at
                // least one unit whenever icons move or spawn.
                if (icon.Target == newOrder[0])
                {
                    StartCoroutine(MoveIcon(icon.transform, time, _firstItemPosition.localPosition, rotation, _normalScale * 1.1f));
                }
                else
                {
                    StartCoroutine(MoveIcon(icon.transform, time, toPos, rotation, _normalScale));
                }
            }

            yield return new WaitForSeconds(maxWaitTime);

            if (firstOld != null)
            {
                _icons.Remove(firstOld);
                firstOld.DestroyItem();
            }
        }

        List<UnitOrderUIItem> newIcons = new List<UnitOrderUIItem>();
        foreach (BattleController.OrderPair data in toSpawnList)
        {
            // New icons are created as children of this object and are skipped if creation returns
            // null.
            GameObject icon = NGUITools.AddChild(gameObject, _iconPrefab.gameObject);

            if (icon == null)
            {
                continue;
            }

            UnitOrderUIItem item = icon.GetComponent<UnitOrderUIItem>();

            item.Initialize(data);

            item.transform.localPosition = _startPosition.localPosition + Vector3.right*_hOffset*newOrder.IndexOf(item.Target) + Vector3.up*_vOffset;


            newIcons.Add(item);
        }


        // Final phase: new icons and lifted kept icons drop into their columns together, and the
        // head icon lands at _firstItemPosition at 1.1 times its current scale.
        moveList = new List<UnitOrderUIItem>();
        moveList.AddRange(newIcons);
        moveList.AddRange(moveLeftIconList);

        if (moveList.Count > 0)
        {
            time = Mathf.Abs(_vOffset/_moveSpeedVertical);
            foreach (UnitOrderUIItem icon in moveList)
            {

                Vector3 toPos = icon.Target != newOrder[0]
                    ? _startPosition.localPosition + Vector3.right * _hOffset * newOrder.IndexOf(icon.Target)
                    : _firstItemPosition.localPosition;
                Vector3 toScale = icon.Target != newOrder[0] ? icon.transform.localScale : icon.transform.localScale * 1.1f;
                StartCoroutine(MoveIcon(icon.transform, time, toPos, GenerateRandomRotation(), toScale));
            }

            yield return new WaitForSeconds(time);
        }

        // The icon list and stored order change only after all animation, so a stopped run leaves
        // the previous order in place.
        _icons.AddRange(newIcons);
        _oldOrder = newOrder;

        _processing = false;
    }

    public Quaternion GenerateRandomRotation()
    {
        // Tilts an icon about Z by a value from RuntimeVariables.RandomDecimal over -2 to 2.
        return Quaternion.Euler(new Vector3(0, 0, RuntimeVariables.RandomDecimal(-2, 2)));
    }

    /// <summary>
    /// Moves one icon over time seconds: position follows the _easing curve, while rotation and
    /// scale change linearly. The icon is checked for null every frame because UpdateQueue may
    /// destroy it mid-move, and a time of zero skips the loop and snaps straight to the target.
    /// </summary>
    public IEnumerator MoveIcon(Transform icon, float time, Vector3 toPosition, Quaternion toRotation, Vector3 toScale)
    {
        if (icon == null)
        {
            yield break;
        }

        Vector3 start = icon.transform.localPosition;
        Vector3 end = toPosition;
        Quaternion startRotation = icon.rotation;

        Vector3 startScale = icon.localScale;
        // Scale is left alone unless it differs from the target by 0.01 or more.
        bool needScale = (startScale - toScale).magnitude >= 0.01f;

        // Time advances by tk2dUITime.deltaTime rather than Time.deltaTime.
        for (float t = 0; t < time; t += tk2dUITime.deltaTime)
        {

            if (icon == null)
            {
                yield break;
            }

            float nt = t/time;
            icon.transform.localPosition = Vector3.Lerp(start, end, Interpolate.Ease01(_easing, nt));
            icon.transform.localRotation = Quaternion.Lerp(startRotation, toRotation, nt);
            if (needScale)
            {
                icon.transform.localScale = Vector3.Lerp(startScale, toScale, nt);
            }
            yield return null;
        }

        if (icon == null)
        {
            yield break;
        }

        icon.transform.localPosition = end;
        if (needScale)
        {
            icon.transform.localScale = toScale;
        }
        icon.transform.rotation = toRotation;
    }

    private void Hide()
    {
    }

    #endregion
}
