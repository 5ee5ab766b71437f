using System.Collections;
using UnityEngine;

/// <summary>
/// The map camera: it glides to a target and back to the user's zoom, or follows a moving squad.
/// </summary>
public class MapCameraControlls : MonoBehaviour
{
    #region fields

    private const float GlideTime = 0.5f;

    [SerializeField]
    private float _focusSize = 4f;

    private float _orthoSize = 8f;
    private float _userOrthoSize = 8f;
    private Transform _followTarget;
    private int _focus;

    #endregion

    #region methods

    /// <summary>
    /// Stops the running glide or follow.
    /// </summary>
    public void CancelFocus()
    {
        _followTarget = null;
        _focus++;
    }

    /// <summary>
    /// Glides to the target; zoomIn also zooms to the focus size.
    /// </summary>
    public IEnumerator CentrateOn(Transform target, bool zoomIn)
    {
        return Glide(target.position, zoomIn ? _focusSize : _orthoSize);
    }

    /// <summary>
    /// Zooms back to the user's remembered size.
    /// </summary>
    public IEnumerator UnCentrate()
    {
        return Glide(transform.position, _userOrthoSize);
    }

    public void FocusOnTarget(Transform target)
    {
        _focus++;
        _followTarget = target;
    }

    public void RememberUserOrhtoSize()
    {
        _userOrthoSize = _orthoSize;
    }

    private IEnumerator Glide(Vector3 target, float size)
    {
        int focus = ++_focus;
        Vector3 from = transform.position;
        Vector3 to = new Vector3(target.x, target.y, from.z);
        float fromSize = _orthoSize;
        for (float t = 0; t < GlideTime; t += Time.deltaTime)
        {
            if (focus != _focus)
            {
                yield break;
            }
            transform.position = Vector3.Lerp(from, to, t / GlideTime);
            _orthoSize = Mathf.Lerp(fromSize, size, t / GlideTime);
            yield return null;
        }
        transform.position = to;
        _orthoSize = size;
    }

    private void Update()
    {
        if (_followTarget != null)
        {
            transform.position = new Vector3(_followTarget.position.x, _followTarget.position.y, transform.position.z);
        }
    }

    #endregion
}
