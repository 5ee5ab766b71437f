/*
 * Drives one icon in the turn-order strip. Initialize binds it to a queue entry and shows the
 * unit's avatar, badges for certain name fragments, one icontypes marker and an ally or enemy
 * border color. Pressing the icon highlights the unit, and FixedUpdate then times the hold. After
 * Constants.LongPressStartDelay it spawns a countdown above the unit, and after
 * Constants.LongPressDelay it opens a read-only unit info window. Releasing hides the countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitOrderUIItem : MonoBehaviour
{
    #region Fields

    private UIWidget _widget;
    private BattleController.OrderPair _target;

    public UISprite Back;
    public UISprite Sprite;
    public UISprite BG;

    public UISprite Border;

    public UISprite Holder;

    /// <summary>
    /// Played in reverse by HideItem when the queue fades this icon out.
    /// </summary>
    public TweenAlpha HideTween;

    [SerializeField]
    private Color _allyColor;

    [SerializeField]
    private Color _enemyColor;

    [SerializeField]
    private RootEffectHandler _highlightPrefab;

    public GameObject Gold;
    public GameObject Silver;
    public GameObject Zombie;
    public GameObject HellFire;

    /// <summary>
    /// _pressedTime is the real time of the last press, and the two long-press flags let each stage
    /// fire at most once per press.
    /// </summary>
    private bool _pressed;

    private float _pressedTime;

    private bool _longPressed = false;
    private bool _longPressStarted;

    #endregion

    #region Properties

    public Transform[] icontypes;

    public BattleController.OrderPair Target
    {
        get { return _target; }
    }

    /// <summary>
    /// Seconds held since the last press, measured on real time so Time.timeScale has no effect.
    /// </summary>
    public float PressTimer
    {
        get { return Time.realtimeSinceStartup - _pressedTime; }
    }

    #endregion

    #region Methods

    public void Initialize(BattleController.OrderPair target)
    {
        _target = target;
        UpdateIcon(target);
    }

    public void UpdateIcon(BattleController.OrderPair target)
    {
        if (Sprite != null)
        {
            Sprite.spriteName = target.Unit.Data.UnitOriginalData.AvatarName;
        }

        // Name checks are case-sensitive substring matches; several badges can light at once, and
        // none is switched off here.
        if (target.Unit.Data.Name.Contains("hellfire"))
        {
            HellFire.SetActive(true);
        }
        if (target.Unit.Data.Name.Contains("zombie"))
        {
            Zombie.SetActive(true);
        }
        if (target.Unit.Data.Name.Contains("gold"))
        {
            Gold.SetActive(true);
        }
        if (target.Unit.Data.Name.Contains("silver"))
        {
            Silver.SetActive(true);
        }

        ChooseIconType();

        // Border color depends on whether the unit's side is human-controlled.
        Border.color = BattleCore.BattleController.IsHuman(target.Unit.Side) ? _allyColor : _enemyColor;
    }

    public void SetDepth(int startDepth)
    {
    }

    public void DestroyItem()
    {
        NGUITools.Destroy(gameObject);
    }

    public void HideItem()
    {
        HideTween.PlayReverse();
    }

    private void FixedUpdate()
    {
        if (_pressed)
        {
            if (!_longPressed)
            {
                // The full threshold is checked first, so if one step passes both thresholds,
                // OnLongPress fires without OnLongPressStart.
                if (PressTimer > Constants.LongPressDelay)
                {
                    _longPressed = true;
                    OnLongPress();

                }
                else if (!_longPressStarted && PressTimer > Constants.LongPressStartDelay)
                {
                    _longPressStarted = true;
                    OnLongPressStart();

                }
            }
        }
    }

    /// <summary>
    /// Pulls a highlight effect from Pool as a child of the unit's view, one unit below its origin.
    /// </summary>
    private void ShowHighLight()
    {
        if (_target != null)
        {
            var effect = Pool.Pull(_highlightPrefab.gameObject, _target.Unit.View.transform);
            effect.transform.localPosition = Vector3.down;
        }
    }

    #endregion

    #region Callbacks

    private void OnPress(bool isDown)
    {
        // Both flags reset on press and on release, so every new press can reach both stages
        // again.
        _longPressed = false;
        _longPressStarted = false;
        if (isDown)
        {
            ShowHighLight();
            _pressedTime = Time.realtimeSinceStartup;
        }
        else
        {
            BattleCore.InterfaceManager.HidePressTimer();
        }

        _pressed = isDown;
    }

    private void OnLongPressStart()
    {
        if (_target == null)
        {
            return;
        }

        Vector3 pos = BattleCore.BattleCamera.WorldToScreenPoint(_target.Unit.View.transform.position + 0.5f * Vector3.up);
        pos.z = 0;
        // The countdown lasts the gap between the thresholds, e.g. 1.0 − 0.3 = 0.7 s, at the
        // screen point half a unit above the unit with z zeroed.
        BattleCore.InterfaceManager.SpawnTimer(Constants.LongPressDelay - Constants.LongPressStartDelay, pos);
    }

    private void OnLongPress()
    {
        BattleCore.InterfaceManager.HidePressTimer();

        if (_target == null)
        {
            return;
        }

        // The info window opens only when no other interface is open.
        if (!BattleCore.InterfaceManager.InterfaceOpened)
        {
            var window = BattleCore.InterfaceManager.ShowInterface<WindowUnitInfo>(false);
            window.Initialize(new UnitContext
            {
                Unit = _target.Unit.Data,
                Action = UnitAction.ReadOnly
            }, false);
        }
    }

    private void Awake()
    {
        _widget = GetComponent<UIWidget>();
    }

    #endregion

    /// <summary>
    /// Deactivates every entry and activates only iconIndex; an index outside the array leaves all
    /// of them hidden.
    /// </summary>
    private void SwitchIcon(int iconIndex)
    {
        for (int i = 0; i < icontypes.Length; i++)
        {
            icontypes[i].gameObject.SetActive(false);
            if (i == iconIndex)
            {
                icontypes[i].gameObject.SetActive(true);
            }
        }
    }

    private static Dictionary<string, int> bau;

    /// <summary>
    /// Maps the avatar name to icon group 0, 1 or 2, and unlisted names fall back to 0, so
    /// icontypes needs at least three entries for every group to appear.
    /// </summary>
    private void ChooseIconType()
    {

        switch (_target.Unit.Data.UnitOriginalData.AvatarName.ToString())
        {
            case "unit-cockroach": SwitchIcon(0); break;
            case "unit-wolf": SwitchIcon(0); break;
            case "unit-plant": SwitchIcon(0); break;
            case "unit-rat": SwitchIcon(0); break;
            case "unit-librarian": SwitchIcon(0); break;
            case "unit-mutant": SwitchIcon(0); break;
            case "unit-beastmaster": SwitchIcon(0); break;
            case "unit-dog": SwitchIcon(0); break;
            case "unit-poison": SwitchIcon(0); break;
            case "unit-fighter": SwitchIcon(0); break;
            case "unit-flamethrower": SwitchIcon(0); break;
            case "unit-moro": SwitchIcon(0); break;
            case "unit-knife": SwitchIcon(0); break;
            case "unit-syringe": SwitchIcon(0); break;
            case "unit-machinegun": SwitchIcon(1); break;
            case "unit-engineer": SwitchIcon(1); break;
            case "unit-machinegunner": SwitchIcon(1); break;
            case "unit-shotgunner": SwitchIcon(1); break;
            case "unit-sniper": SwitchIcon(1); break;
            case "unit-spy": SwitchIcon(1); break;
            case "unit-shocker": SwitchIcon(1); break;
            case "unit-fog": SwitchIcon(2); break;
            case "unit-mage": SwitchIcon(2); break;
            case "unit-botanist":SwitchIcon(2); break;
            default: SwitchIcon(0); break;

        }
    }
}
