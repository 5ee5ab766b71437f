/*
 * Drives the battle camera. One-finger drags pan it over a ground layer within borders that depend
 * on the field of view, two-finger pinches change the field of view, and a quick second tap eases
 * it back to the default view. ShowActionCamera may, by chance and by ability kind, fly the camera
 * into a close shot of an attack and keep it drifting until HideActionCamera returns it to the
 * position and field of view saved before the shot. Controls stay off until Initialize stores the
 * level settings that Update and the action camera read. Action shots also switch controls off
 * until UnFocus finishes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class BattleCamera : MonoBehaviour
{
  #region constants

  /// <summary>
  /// Longest touch, in seconds, that still counts as a tap in the double-tap check on release.
  /// </summary>
  protected const float _tapTime = 0.2f;

  /// <summary>
  /// Longest gap, in seconds, between the previous tapped release and this release for the pair to
  /// count as a double tap.
  /// </summary>
  protected const float _doubleTapTime = 0.3f;

  /// <summary>
  /// Fraction of screen height a tap may drift. ActionMovement also reuses it as the restart time
  /// of each sweep.
  /// </summary>
  protected const float _tapAccuracy = 0.01f;

  #endregion

  #region Instance related parameters

  private static BattleCamera _instance = null;

  private enum CameraActionMode
  {
    None = 0,
    FocusOnTarget,
    FocusOnAttacker,
    Melee,
    Death,
  }

  [SerializeField]
  protected float _actionCameraFoV = 30;

  [SerializeField]
  protected Vector4 _minActionCameraOffset;

  [SerializeField]
  protected Vector4 _maxActionCameraOffset;

  [SerializeField]
  protected Vector4 _deathOffsets;

  [SerializeField]
  protected Vector3 _meleeOffsets;

  [SerializeField]
  protected Vector3 _actionRaycastOffset;

  [SerializeField]
  protected float _fovDragKoeff;

  [SerializeField]
  protected float _maxSpeed;

  [SerializeField]
  protected float _dragBorder;

  /// <summary>
  /// NeedActionCamera rejects an attack when its random draw exceeds this value, so draws above
  /// 0.25 give no action shot.
  /// </summary>
  protected float _frequency = 0.25f;


  /// <summary>
  /// Camera-local offsets. ActionMovement picks one at random as the far end of its drift.
  /// </summary>
  [SerializeField]
  List<Vector3> _actionMoveOffsets;

  private bool dragStarted;

  /// <summary>
  /// Set when a gesture starts on the "2D" UI layer. Drags and pinches then do nothing until every
  /// finger is lifted.
  /// </summary>
  private bool _ignoreTap;

  private bool scalingStarted;

  private float oldMagnitude;

  /// <summary>
  /// Turns true once the finger passes _dragBorder and stays true for the rest of the touch, so
  /// small jitter before that never pans.
  /// </summary>
  private bool _dragOnGO;

  private Vector3 startTouchPosition;

  private Vector3 oldTouchPosition;

  private Vector3 oldCamerPosition;

  /// <summary>
  /// Last screen position of the first finger. It is read after release, when no touches remain to
  /// measure tap drift from.
  /// </summary>
  private Vector3 oldUITouchPosition;

  #endregion


  #region controls reload


  /// <summary>
  /// Position and field of view from before the action shot, restored by HideActionCamera.
  /// </summary>
  private Vector3 _returnPosition;

  private float _returnFov;

  private bool _controlsEnabled;

  /// <summary>
  /// Stops a second UnFocus from running while one is already animating.
  /// </summary>
  private bool _unFocusing;

  private bool _inActionMode;

  /// <summary>
  /// Field-of-view span. Dividing by it turns the current field of view into a 0..1 size factor for
  /// the pan borders.
  /// </summary>
  private float _foVdelta;

  public bool IsInActionMode
  {
    get
    {
      return _inActionMode;
    }
  }

  public Camera ControlledCamera
  {
    get
    {
      return BattleCore.BattleCamera;
    }
  }

  private float _tapStartTime;

  private float _tapEndTime;

  private Vector3 _tapStartPosition;

  private bool _tapInProgress;

  private CameraLevelSettings _settings;


  public static BattleCamera Instance
  {
    get
    {
      return _instance;
    }
  }

  /// <summary>
  /// Registers this instance as the active battle camera.
  /// </summary>
  public void Awake()
  {
    _instance = this;
  }

  public void OnDestroy()
  {
    _instance = null;
  }

  /// <summary>
  /// Stores settings, enables multitouch and controls, and snaps the camera to the level defaults.
  /// It must run before Update can act.
  /// </summary>
  public void Initialize(CameraLevelSettings cameraLevelSettings)
  {
    this._settings = cameraLevelSettings;
    Input.multiTouchEnabled = true;
    _controlsEnabled = true;
    _foVdelta = _settings.MaxSize.FieldOfView - _settings.MinSize.FieldOfView;
    ControlledCamera.fieldOfView = _settings.DefaultFocus;
    ControlledCamera.transform.position = _settings.DefaultPosition;
    ControlledCamera.transform.eulerAngles = _settings.DefaultRotation;
    _unFocusing = false;
  }

  /// <summary>
  /// With no settings stored, controls are forced off so Update never reads missing settings.
  /// </summary>
  public void ControlsEnabled(bool controlsEnabled)
  {
    if (_settings == null)
    {
      _controlsEnabled = false;
      return;
    }

    _controlsEnabled = controlsEnabled;

  }
  #endregion

  #region ActionCamera

  /// <summary>
  /// Draw one random value. Reject the attack unless the draw is at most _frequency, the effect is
  /// physical, the units' echelons differ by at least 1, the target is not Self and the effect has
  /// no spread. If the units are within a squared distance of 8.1 (about 2.85 units), choose Melee.
  /// For ranged attacks, a non-Attack behaviour or a target under a sixth of max health gives
  /// FocusOnTarget. Otherwise, when a ray from attacker to target first hits the target's collider,
  /// a draw of 0.2 with _frequency 0.25 (≥0.125) gives FocusOnAttacker, while 0.1 gives
  /// FocusOnTarget.
  /// </summary>
  private CameraActionMode NeedActionCamera(UnitView attacker, UnitView target, AbilityInfo abilityInfo)
  {
    var rand = RuntimeVariables.RandomDecimal(0, 1);
    if (_settings == null || rand > _frequency || abilityInfo.PrimaryEffect.Type != AbilityData.EffectType.Physical || Mathf.Abs(attacker.UnitController.Echelon - target.UnitController.Echelon) < 1)
      return CameraActionMode.None;

    if (abilityInfo.OriginalData.Target == AbilityData.TargetType.Self)
      return CameraActionMode.None;

    if (abilityInfo.PrimaryEffect.Spreading != AbilityData.SpreadType.None)
      return CameraActionMode.None;
    if (abilityInfo.OriginalData.IsMeele)
    {
      var d = attacker.transform.position - target.transform.position;
      var sqrDistance = d.sqrMagnitude;
      if (sqrDistance <= 8.1)
      {
        return CameraActionMode.Melee;
      }
    }
    else
    {
      var d = attacker.transform.position - target.transform.position;
      var sqrDistance = d.sqrMagnitude;
      if (sqrDistance <= 8.1)
      {
        return CameraActionMode.Melee;
      }

      if ((abilityInfo.OriginalData.Behaviour == AbilityBehavior.Attack && target.UnitController.Data.Health < (target.UnitController.Data.MaxHealth / 6f)) ||
        abilityInfo.OriginalData.Behaviour != AbilityBehavior.Attack)
        return CameraActionMode.FocusOnTarget;
      // The ray starts at the attacker raised by _actionRaycastOffset and aims at the target
      // shifted back by three quarters of that offset. When nothing is hit, rghit keeps a null
      // collider and the shot is rejected.
      var exitRay = new Ray(attacker.transform.position + _actionRaycastOffset, target.transform.position - _actionRaycastOffset * 0.75f - attacker.transform.position);
      RaycastHit rghit;
      Physics.Raycast(exitRay, out rghit, 100.0f);
      if (rghit.collider != null && rghit.collider == target.GetComponentInChildren<Collider>())
      {
        if (rand >= _frequency / 2f)
          return CameraActionMode.FocusOnAttacker;
        else
          return CameraActionMode.FocusOnTarget;
      }
    }
    return CameraActionMode.None;
  }

  /// <summary>
  /// True from the moment a mode is chosen until one second after the drift starts.
  /// </summary>
  public static bool _zoomprocess;

  /// <summary>
  /// Picks a mode and works out the camera spot and look point. It saves the current view, flies
  /// there with FocusOn, then starts the drift and holds one second. Controls stay disabled until
  /// UnFocus re-enables them.
  /// </summary>
  public IEnumerator ShowActionCamera(UnitView attacker, UnitView target, AbilityInfo abilityInfo)
  {
    var mode = NeedActionCamera(attacker, target, abilityInfo);
    if (mode == CameraActionMode.None)
      yield break;
    _zoomprocess = true;

    var cameraPos = Vector3.zero;
    var lookAtTarget = Vector3.zero;
    var customFow = 0f;
    switch (mode)
    {
      case CameraActionMode.FocusOnAttacker:
        {
          // The lerp factor is 1 − distance/10. At distance 4 the factor is 0.6, so the offset
          // lies 60% of the way to the max. Vector4.Lerp clamps the factor, so distances of 10 or
          // more give the min offset. Only x, y and z are used.
          var xOffset = Vector4.Lerp(_minActionCameraOffset, _maxActionCameraOffset,
            1f - (attacker.transform.position - target.transform.position).magnitude / 10f);
          var rand = RuntimeVariables.RandomDecimal(0, 1);
          // Half the time the camera sits on the attacker's other side.
          if (rand < 0.5f)
            xOffset.x = -xOffset.x;

          cameraPos = attacker.transform.position + attacker.transform.right * xOffset.x + attacker.transform.up * xOffset.y + attacker.transform.forward * xOffset.z;
          lookAtTarget = target.DamageRecieverTransform.position;
        }
        break;
      case CameraActionMode.FocusOnTarget:
        {
          var xOffset = Vector4.Lerp(_minActionCameraOffset, _maxActionCameraOffset,
            1f - (target.DamageRecieverTransform.position - attacker.transform.position).magnitude / 10f);
          // The sideways offset is halved when framing the target.
          xOffset.x = xOffset.x / 2;
          cameraPos = target.DamageRecieverTransform.position + target.transform.right * xOffset.x + target.transform.up * xOffset.y + target.transform.forward * xOffset.z;
          lookAtTarget = attacker.DamageRecieverTransform.position;
        }
        break;
      case CameraActionMode.Death:
        cameraPos = target.DamageRecieverTransform.position + target.transform.right * _deathOffsets.x + target.transform.up * _deathOffsets.y + target.transform.forward * _deathOffsets.z;
        lookAtTarget = target.DamageRecieverTransform.position;
        break;
      case CameraActionMode.Melee:
        var targetTransformPos = target.DamageRecieverTransform.position;
        var attackerTransformPos = attacker.DamageRecieverTransform.position;
        // Half the vector from attacker to target. Adding the attacker position gives the midpoint
        // the camera looks at.
        var centralPos = (targetTransformPos - attackerTransformPos) / 2;
        lookAtTarget = centralPos + attacker.DamageRecieverTransform.position;
        // Right-side attackers get the sideways offset negated.
        if (attacker.UnitController.Side == Side.Left)
          cameraPos = lookAtTarget + attacker.transform.forward * _meleeOffsets.z + attacker.transform.right * _meleeOffsets.x + attacker.transform.up * _meleeOffsets.y;
        else
          cameraPos = lookAtTarget + attacker.transform.forward * _meleeOffsets.z - attacker.transform.right * _meleeOffsets.x + attacker.transform.up * _meleeOffsets.y;
        // Angle seen from the camera between attacker and midpoint, scaled into a field of view.
        // For example, 10° gives 1.65 × 10 × 2 = 33.
        var angle = Vector3.Angle(attacker.DamageRecieverTransform.position - cameraPos, lookAtTarget - cameraPos);
        customFow = 1.65f * angle * 2;
        break;


    }
    _inActionMode = true;
    ControlsEnabled(false);
    // Saved before FocusOn moves the camera. Saving later would record the action shot itself as
    // the return view.
    _returnPosition = ControlledCamera.transform.position;
    _returnFov = ControlledCamera.fieldOfView;

    yield return StartCoroutine(FocusOn(lookAtTarget, cameraPos, customFow));
    // Not awaited. Started by name, so that HideActionCamera stops it before UnFocus runs.
    StartCoroutine("ActionMovement", lookAtTarget);
    yield return new WaitForSeconds(1);
    _zoomprocess = false;
  }

  /// <summary>
  /// Does nothing outside action mode. It stops the drift so it no longer fights UnFocus, then
  /// animates back to the saved view.
  /// </summary>
  public void HideActionCamera()
  {
    if (!_inActionMode)
      return;
    StopCoroutine("ShowActionCamera");
    StopCoroutine("ActionMovement");
    StartCoroutine(UnFocus(_returnPosition, _returnFov));
  }

  /// <summary>
  /// Sweeps the camera between its start and a randomly offset end, 3 seconds each way, always
  /// facing the look point. It uses tk2dUITime rather than Time for the delta. The loop ends once
  /// UnFocus clears _inActionMode.
  /// </summary>
  public IEnumerator ActionMovement(Vector3 lookAtPoint)
  {
    var start = ControlledCamera.transform.position;
    var moveOffsets = _actionMoveOffsets[RuntimeVariables.RandomInteger(0, _actionMoveOffsets.Count)];

    var end = start + ControlledCamera.transform.right * moveOffsets.x
                    + ControlledCamera.transform.up *    moveOffsets.y
                    + ControlledCamera.transform.forward * moveOffsets.z;

    var t = 0f;
    var reverse = false;
    while (_inActionMode)
    {
      t += tk2dUITime.deltaTime;
      var nt = Mathf.Clamp01(t / 3f);

      if (!reverse)
      {
        ControlledCamera.transform.position = Vector3.Slerp(start, end, nt);
      }
      else
      {
        ControlledCamera.transform.position = Vector3.Slerp(end, start, nt);
      }


      if (nt >= 1f)
      {
        // Restarts the next sweep at a small time instead of 0, then swaps direction.
        t = _tapAccuracy;
        reverse = !reverse;
      }

      ControlledCamera.transform.LookAt(lookAtPoint);
      yield return true;
    }
  }

  /// <summary>
  /// Over 0.75 s, lerps the field of view to fow, or to _actionCameraFoV when fow is 0 or less. It
  /// also slerps the position and keeps looking at focusOn. The final assignments snap exactly to
  /// the end, since the last frame's factor is below 1.
  /// </summary>
  public IEnumerator FocusOn(Vector3 focusOn, Vector3 endPos, float fow = 0)
  {
    var start = ControlledCamera.transform.position;
    var startFOV = ControlledCamera.fieldOfView;
    float time = 0.75f;
    float endFow = fow > 0 ? fow : _actionCameraFoV;
    if (time == 0)
      yield break;

    var t = 0f;
    while (t < time)
    {
      var nt = Mathf.Clamp01(t / time);
      ControlledCamera.fieldOfView = Mathf.Lerp(startFOV, endFow, nt);
      ControlledCamera.transform.position = Vector3.Slerp(start, endPos, nt);
      ControlledCamera.transform.LookAt(focusOn);
      yield return true;
      t += Time.deltaTime;
    }

    ControlledCamera.transform.position = endPos;
    ControlledCamera.transform.LookAt(focusOn);
    ControlledCamera.fieldOfView = endFow;

  }

  /// <summary>
  /// Blends position, field of view and rotation to endPos, endFov and the level's default rotation
  /// over 0.5 s, then clears action mode and re-enables controls. If the field of view already
  /// equals the max, it only re-enables controls and returns without moving.
  /// </summary>
  public IEnumerator UnFocus(Vector3 endPos, float endFov)
  {
    if (_unFocusing)
      yield break;

    var start = ControlledCamera.transform.position;
    var startFOV = ControlledCamera.fieldOfView;
    var startRotation = ControlledCamera.transform.rotation;
    var endRotation = Quaternion.Euler(_settings.DefaultRotation);

    if (startFOV == _settings.MaxSize.FieldOfView)
    {
      ControlsEnabled(true);
      yield break;
    }

    ControlsEnabled(false);
    _unFocusing = true;
    var time = 0.5f;
    var t = 0f;
    while (t < time)
    {
      var nt = Mathf.Clamp01(t / time);
      ControlledCamera.fieldOfView = Mathf.Lerp(startFOV, endFov, nt);
      ControlledCamera.transform.position = Vector3.Slerp(start, endPos, nt);
      ControlledCamera.transform.rotation = Quaternion.Slerp(startRotation, endRotation, nt);
      yield return true;
      t += Time.deltaTime;
    }


    ControlledCamera.transform.position = endPos;
    ControlledCamera.fieldOfView = endFov;
    ControlledCamera.transform.rotation = endRotation;

    _unFocusing = false;
    _inActionMode = false;
    ControlsEnabled(true);
  }



  #endregion


  /// <summary>
  /// Clamps the specified position within the borders.
  /// </summary>
  /// <param name="pos">Position.</param>
  /// <param name="xBorder">X border.</param>
  /// <param name="zBorder">Z border.</param>
  public Vector3 MergeWithBorders(Vector3 pos, Vector2 xBorder, Vector2 zBorder)
  {
    if (pos.z > zBorder.y)
    {
      pos.z = zBorder.y;
    }
    else if (pos.z < zBorder.x)
    {
      pos.z = zBorder.x;
    }
    if (pos.x > xBorder.y)
    {
      pos.x = xBorder.y;
    }
    else if (pos.x < xBorder.x)
    {
      pos.x = xBorder.x;
    }
    return pos;
  }


  /// <summary>
  /// Determines whether this instance has UI touch the specified touchPos.
  /// </summary>
  /// <returns><c>true</c> if this instance has UI touch the specified touchPos; otherwise, <c>false</c>.</returns>
  /// <param name="touchPos">Touch position.</param>
  private bool HasUITouch(Vector3 touchPos)
  {
    touchPos.z = 0f;
    var ray = BattleCore.UiCamera.GetComponent<Camera>().ScreenPointToRay(touchPos);
    LayerMask uiLayar;
    uiLayar = new LayerMask();
    uiLayar.value = 1 << LayerMask.NameToLayer("2D");
    if (Physics.Raycast(ray, Mathf.Infinity, uiLayar))
    {
      _tapInProgress = false;
      return true;
    }
    return false;
  }

  /// <summary>
  /// Input to world position on plane.
  /// </summary>
  /// <returns>World position.</returns>
  /// <param name="input">Input.</param>
  public Vector3 GetWorldTouchPos(Vector3 input)
  {
    input.z = 0f;
    var ray = ControlledCamera.ScreenPointToRay(input);
    var mask = LayerMask.GetMask("CameraRay");
    var raycastHits = Physics.RaycastAll(ray, 100.0f, mask);
    foreach (var rghit in raycastHits)
    {
      return rghit.point;
    }
    return Vector3.zero;
  }

  private bool _sceneDragLocked;

  /// <summary>
  /// One finger pans, two fingers pinch-zoom, and three or more cancel all gestures. A release
  /// checks for a double tap. Touches are ignored while the long-press indicator shows or when
  /// MenuLoader.CampaignIndex is 1.
  /// </summary>
  public void Update()
  {
    if (!_controlsEnabled)
      return;
    if (_sceneDragLocked)
      return;
    if (Input.touchCount > 0 && !BattleCore.InterfaceManager.LongPressIndicator.IsVisible && MenuLoader.CampaignIndex != 1)
    {
      oldUITouchPosition = Input.touches[0].position;
      if (Input.touchCount < 2)
      {
        // Size factor example: with min 30, max 60 and a field of view of 45, the factor is 0.5,
        // so the borders sit halfway between the min and max sets. A factor of exactly 0 is
        // replaced by 0.001.
        var sizeFactor = (ControlledCamera.fieldOfView - _settings.MinSize.FieldOfView) / _foVdelta;
        if (sizeFactor == 0)
          sizeFactor = 0.001f;
        Vector2 zBorders = new Vector2(Mathf.Lerp(_settings.MinSize.ZBorders.x, _settings.MaxSize.ZBorders.x, sizeFactor),
          Mathf.Lerp(_settings.MinSize.ZBorders.y, _settings.MaxSize.ZBorders.y, sizeFactor));
        Vector2 xBorders = new Vector2(Mathf.Lerp(_settings.MinSize.XBorders.x, _settings.MaxSize.XBorders.x, sizeFactor),
          Mathf.Lerp(_settings.MinSize.XBorders.y, _settings.MaxSize.XBorders.y, sizeFactor));
        scalingStarted = false;
        Vector3 tPos1 = Input.touches[0].position;
        if (!dragStarted)
        {
          dragStarted = true;
          oldTouchPosition = GetWorldTouchPos(tPos1);
          oldCamerPosition = ControlledCamera.transform.position;
          _tapStartTime = Time.time;
          _tapStartPosition = tPos1;
          _tapInProgress = true;
          _dragOnGO = false;
          _ignoreTap = HasUITouch(tPos1);
        }
        if (dragStarted && !_ignoreTap)
        {
          var newTouchPos = GetWorldTouchPos(tPos1);
          // Panning starts once the finger has moved more than _dragBorder of the screen width
          // from its start. For example, 0.02 on a 1000 px screen is 20 px.
          if (_dragOnGO || (tPos1 - _tapStartPosition).magnitude / Screen.width > _dragBorder)
          {
            _dragOnGO = true;
            // Moving the camera by minus the ground delta keeps the same ground point under the
            // finger. Zeroing y keeps the height fixed.
            var dif = newTouchPos - oldTouchPosition;
            dif.y = 0;
            var tempPos = ControlledCamera.transform.position - dif;
            tempPos = MergeWithBorders(tempPos, xBorders, zBorders);
            ControlledCamera.transform.position = tempPos;
            oldCamerPosition = ControlledCamera.transform.position;
            // Re-sampled after the move, because the ground point under the finger changes when
            // the camera moves.
            oldTouchPosition = GetWorldTouchPos(Input.touches[0].position);
          }
          else
          {
            oldCamerPosition = ControlledCamera.transform.position;
            oldTouchPosition = GetWorldTouchPos(Input.touches[0].position);
          }
        }
      }
      else if (Input.touchCount < 3)
      {
        _dragOnGO = false;

        dragStarted = false;
        Vector3 tPos1 = Input.touches[0].position;
        Vector3 tPos2 = Input.touches[1].position;
        if (!scalingStarted)
        {
          scalingStarted = true;
          oldMagnitude = (tPos1 - tPos2).magnitude;
          _ignoreTap = HasUITouch(tPos1) || HasUITouch(tPos2);
        }
        if (scalingStarted && !_ignoreTap)
        {
          var magnitude = (tPos1 - tPos2).magnitude;
          // Spreading the fingers by half the screen height lowers the field of view by 10 (20 ×
          // 0.5), which zooms in.
          var offset = 20 * (magnitude - oldMagnitude) / Screen.height;
          ControlledCamera.fieldOfView -= offset;
          // Mathf.Lerp clamps its factor, so an out-of-range field of view here still yields the
          // min or max borders before the clamp below.
          var sizeFactor = (ControlledCamera.fieldOfView - _settings.MinSize.FieldOfView) / _foVdelta;

          Vector2 zBorders = new Vector2(Mathf.Lerp(_settings.MinSize.ZBorders.x, _settings.MaxSize.ZBorders.x, sizeFactor),
            Mathf.Lerp(_settings.MinSize.ZBorders.y, _settings.MaxSize.ZBorders.y, sizeFactor));
          Vector2 xBorders = new Vector2(Mathf.Lerp(_settings.MinSize.XBorders.x, _settings.MaxSize.XBorders.x, sizeFactor),
            Mathf.Lerp(_settings.MinSize.XBorders.y, _settings.MaxSize.XBorders.y, sizeFactor));
          var camPos = ControlledCamera.transform.position;
          camPos = MergeWithBorders(camPos, xBorders, zBorders);
          ControlledCamera.transform.position = camPos;
          // Clamps the field of view to the level range after the borders are applied.
          if (ControlledCamera.fieldOfView > _settings.MaxSize.FieldOfView)
            ControlledCamera.fieldOfView = _settings.MaxSize.FieldOfView;
          else if (ControlledCamera.fieldOfView < _settings.MinSize.FieldOfView)
            ControlledCamera.fieldOfView = _settings.MinSize.FieldOfView;
          oldMagnitude = magnitude;
        }
      }
      else
      {
        _dragOnGO = false;
        _tapInProgress = false;
        scalingStarted = false;
        dragStarted = false;
      }
    }
    else
    {
      // A release counts as a double tap when three things hold: the first finger drifted less
      // than 1% of the screen height (10.8 px at 1080), the touch lasted under 0.2 s, and the
      // previous tapped release was under 0.3 s ago. _tapEndTime is then updated for every release
      // that still had a tap pending.
      if (_tapInProgress)
      {
        var timeTap = Time.time;
        if ((_tapStartPosition - oldUITouchPosition).magnitude < Screen.height * _tapAccuracy
          && timeTap - _tapStartTime < _tapTime
          && timeTap - _tapEndTime < _doubleTapTime)
        {
          OnDoubleTap();
        }
        _tapEndTime = Time.time;
      }
      _dragOnGO = false;
      _tapInProgress = false;
      scalingStarted = false;
      dragStarted = false;
    }
  }

  /// <summary>
  /// Animates back to the default position at the maximum field of view over 0.5 s.
  /// </summary>
  private void OnDoubleTap()
  {
    StartCoroutine(UnFocus(_settings.DefaultPosition, _settings.MaxSize.FieldOfView));
  }

  /// <summary>
  /// Update then returns early until UnlockSceneDrag. The gesture state is left as it was.
  /// </summary>
  public void LockSceneDrag()
  {
    _sceneDragLocked = true;
  }
  public void UnlockSceneDrag()
  {
    _sceneDragLocked = false;
  }
}
