using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Shows the windows of a scene from their prefabs in Resources/Interfaces, under the scene's UI root.
/// </summary>
public class InterfaceManager
{
    #region fields

    private readonly Transform _root;
    private readonly List<BaseInterface> _opened = new List<BaseInterface>();
    private readonly Queue<BaseInterface> _queued = new Queue<BaseInterface>();
    private LongPressIndicator _longPressIndicator;

    #endregion

    #region properties

    public bool InterfaceOpened
    {
        get { return _opened.Count > 0; }
    }

    public LongPressIndicator LongPressIndicator
    {
        get
        {
            if (_longPressIndicator == null)
            {
                _longPressIndicator = Create("LongPressIndicator").GetComponent<LongPressIndicator>();
            }
            return _longPressIndicator;
        }
    }

    #endregion

    #region methods

    public InterfaceManager(Transform root)
    {
        _root = root;
    }

    /// <summary>
    /// A queued window waits until no other window is open (ShowWindowRoutine).
    /// </summary>
    public T ShowInterface<T>(bool queued = false) where T : BaseInterface
    {
        return (T)Show(typeof(T), typeof(T).Name, queued);
    }

    /// <summary>
    /// A window by its prefab's name; a name that is no window class gives a plain window.
    /// </summary>
    public BaseInterface ShowInterface(string name)
    {
        Type type = Type.GetType(name);
        return Show(type != null && typeof(BaseInterface).IsAssignableFrom(type) ? type : typeof(BaseInterface), name, false);
    }

    public T GetInterface<T>() where T : BaseInterface
    {
        return _opened.OfType<T>().FirstOrDefault();
    }

    public void RemoveInterface(BaseInterface window)
    {
        _opened.Remove(window);
    }

    /// <summary>
    /// Shows the queued windows one at a time, each when no other window is open.
    /// </summary>
    public IEnumerator ShowWindowRoutine()
    {
        while (true)
        {
            if (_queued.Count > 0 && !InterfaceOpened)
            {
                BaseInterface window = _queued.Dequeue();
                window.gameObject.SetActive(true);
                _opened.Add(window);
            }
            yield return null;
        }
    }

    public void SpawnTimer(float seconds, Vector3 screenPosition)
    {
        LongPressIndicator.Show(seconds, screenPosition);
    }

    public void HidePressTimer()
    {
        LongPressIndicator.Hide();
    }

    private BaseInterface Show(Type type, string name, bool queued)
    {
        GameObject window = Create(name);
        var result = (BaseInterface)window.GetComponent(type);
        result.Manager = this;
        if (queued)
        {
            window.SetActive(false);
            _queued.Enqueue(result);
        }
        else
        {
            _opened.Add(result);
        }
        return result;
    }

    private GameObject Create(string name)
    {
        GameObject window = Object.Instantiate(Resources.Load<GameObject>("Interfaces/" + name));
        window.transform.SetParent(_root, false);
        return window;
    }

    #endregion
}
