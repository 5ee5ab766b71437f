/*
 * Handles touches on a battlefield unit through the TouchReciever hooks. A click goes to
 * BattleController.OnUnitClicked. A long press shows a countdown and then a read-only unit info
 * window, as the queue icons do. In the campaign at index 1, long presses do nothing until
 * GlobalTutorial.tutorialcount exceeds 59, and after that, tutorial objects are cleared before the
 * window opens. Initialize must bind a unit before use, and pool deactivation clears it.
 */
using UnityEngine;

public class UnitTouchReciever : TouchReciever
{
    #region Properties

    private static BattleController BattleController
    {
        get { return BattleCore.BattleController; }
    }

    #endregion
    #region Fields

    private UnitCombatController _unit;

    private GameObject _pressIndicator;

    #endregion


    #region Methods

    public void Initialize(UnitCombatController unit)
    {
        _unit = unit;
    }
    #endregion


    #region TouchReciever Methods

    public override void OnClicked()
    {
        // With no controller on BattleCore, the click is dropped.
        if (BattleController != null)
        {
            BattleController.OnUnitClicked(_unit);
        }
    }

    public override void OnPressed(bool isDown)
    {
        // Releasing always hides the countdown, whether or not a long press was reached.
        if (!isDown)
        {
            BattleCore.InterfaceManager.HidePressTimer();
        }
    }

    public override void OnLongPressStart()
    {
        if (MenuLoader.CampaignIndex == 1)
        {
            // Below 60 tutorial steps no countdown appears.
            if (GlobalTutorial.tutorialcount > 59)
            {
                var pos = BattleCore.BattleCamera.WorldToScreenPoint(_unit.View.PopupTransform.position + Vector3.up * 0.5f);
                pos.z = 0;
                BattleCore.InterfaceManager.SpawnTimer(Constants.LongPressDelay - Constants.LongPressStartDelay, pos);
            }
        }
        else
        {
            var pos = BattleCore.BattleCamera.WorldToScreenPoint(_unit.View.PopupTransform.position + Vector3.up * 0.5f);
            pos.z = 0;
            BattleCore.InterfaceManager.SpawnTimer(Constants.LongPressDelay - Constants.LongPressStartDelay, pos);
        }
    }

    public override void OnLongPress()
    {
        if (MenuLoader.CampaignIndex == 1)
        {
            Debug.Log("Longpress");
            if (GlobalTutorial.tutorialcount > 59)
            {
                TutoralObject.DestroyObjects(true, false);
                BattleCore.InterfaceManager.HidePressTimer();

                if (!BattleCore.InterfaceManager.InterfaceOpened)
                {
                    var window = BattleCore.InterfaceManager.ShowInterface<WindowUnitInfo>(false);
                    window.Initialize(new UnitContext
                    {
                        Unit = _unit.Data,
                        Action = UnitAction.ReadOnly
                    }, false);
                }
            }
        }
        else
        {
            BattleCore.InterfaceManager.HidePressTimer();

            if (!BattleCore.InterfaceManager.InterfaceOpened)
            {
                var window = BattleCore.InterfaceManager.ShowInterface<WindowUnitInfo>(false);
                window.Initialize(new UnitContext
                {
                    Unit = _unit.Data,
                    Action = UnitAction.ReadOnly
                }, false);
            }
        }
    }

    public override void OnLongClick()
    {
    }

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
    }

    public override void OnPoolDeactivation()
    {
        // Clears the unit so the pooled receiver holds no reference until Initialize binds the
        // next one.
        _unit = null;
    }

    #endregion
}
