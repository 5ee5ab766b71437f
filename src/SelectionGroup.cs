using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Selectors of which one at a time is selected.
/// </summary>
public class SelectionGroup
{
    #region fields

    private readonly List<UISelector> _selectors = new List<UISelector>();

    public Action<UISelector> SelectionChanged;

    #endregion

    #region methods

    public void AddSelector(UISelector selector)
    {
        if (!_selectors.Contains(selector))
        {
            _selectors.Add(selector);
        }
    }

    public void DeleteSelector(UISelector selector)
    {
        _selectors.Remove(selector);
    }

    /// <summary>
    /// The others are deselected, then the change is reported.
    /// </summary>
    public void Select(UISelector selector)
    {
        foreach (UISelector other in _selectors.Where(x => x != selector))
        {
            other.Selected = false;
        }
        ForceRefreshSelection();
    }

    /// <summary>
    /// Reports the current selection again, e.g. after a page change; null when none is selected.
    /// </summary>
    public void ForceRefreshSelection()
    {
        if (SelectionChanged != null)
        {
            SelectionChanged(_selectors.FirstOrDefault(x => x.Selected));
        }
    }

    #endregion
}
