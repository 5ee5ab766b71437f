using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A question with a button for each answer; the clicked button's caption goes to OnButtonClick.
/// </summary>
public class DialogWindowNGUI : BaseInterface
{
    #region fields

    [SerializeField]
    private UILabel _title;

    [SerializeField]
    private UILabel _text;

    [SerializeField]
    private List<UILabel> _buttons;

    private string[] _captions;

    #endregion

    public event Action<string> OnButtonClick;

    #region methods

    public void Initialize(string title, string text, params string[] buttons)
    {
        _title.text = title;
        _text.text = text;
        _captions = buttons;
        for (int i = 0; i < _buttons.Count; i++)
        {
            _buttons[i].gameObject.SetActive(i < buttons.Length);
            _buttons[i].text = i < buttons.Length ? buttons[i] : string.Empty;
        }
    }

    /// <summary>
    /// NGUI handler of the index-th button: the dialog closes and reports the caption.
    /// </summary>
    public void OnButtonPressed(int index)
    {
        StartCoroutine(Close());
        if (OnButtonClick != null)
        {
            OnButtonClick(_captions[index]);
        }
    }

    #endregion
}
