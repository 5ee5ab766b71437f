using UnityEngine;

/// <summary>
/// The long-press timer: shown at a screen point, it fills over the seconds left until the press fires.
/// </summary>
public class LongPressIndicator : MonoBehaviour
{
    #region fields

    [SerializeField]
    private UIProgressBar _progress;

    private float _seconds;

    private float _shownTime;

    #endregion

    #region properties

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    #endregion

    #region methods

    public void Show(float seconds, Vector3 screenPosition)
    {
        _seconds = seconds;
        _shownTime = Time.realtimeSinceStartup;
        // The UI is laid out in pixels from the screen's centre.
        transform.localPosition = screenPosition - new Vector3(Screen.width, Screen.height, 0f) / 2f;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Awake()
    {
        Hide();
    }

    private void Update()
    {
        _progress.value = Mathf.Clamp01((Time.realtimeSinceStartup - _shownTime) / _seconds);
    }

    #endregion
}
