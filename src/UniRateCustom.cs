/*
 * On Awake, points the shared UniRate instance's bundle ID and market package name at one of two
 * identifiers, picked by Constants.IsPremium; both fields always receive the same value.
 */
using UnityEngine;

public class UniRateCustom : MonoBehaviour
{
    void Awake()
    {
        if (!Constants.IsPremium)
        {
            UniRate.Instance.applicationBundleID = "com.example.game";
            UniRate.Instance.marketPackageName = "com.example.game";
        }
        else
        {
            UniRate.Instance.applicationBundleID = "com.example.gamepremium";
            UniRate.Instance.marketPackageName = "com.example.gamepremium";
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
