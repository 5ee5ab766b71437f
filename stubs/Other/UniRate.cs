// Stand-in for the UniRate rating-prompt plug-in: keeps the store ids the game gives it.
using UnityEngine;

public class UniRate : MonoBehaviour
{
    static UniRate _instance;

    /// <summary>The live UniRate; made on a new "UniRate" object when there is none.</summary>
    public static UniRate Instance
    {
        get
        {
            if (!_instance)
                new GameObject("UniRate").AddComponent<UniRate>();
            return _instance;
        }
    }

    public string applicationBundleID { get; set; }

    public string marketPackageName { get; set; }

    void Awake()
    {
        _instance = this;
    }
}
