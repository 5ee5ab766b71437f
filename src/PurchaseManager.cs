/*
 * Creates the store back end on the first read of Instance and keeps it for every later read; the
 * editor check comes first, so the editor back end is used there whatever the platform or premium
 * setting.
 */
using UnityEngine;

/// <summary>
/// The store back end of this build and platform, picked on first use.
/// </summary>
public static class PurchaseManager
{
    #region fields

    private static PurchaseManagerInstance _instance;

    #endregion

    #region properties

    public static PurchaseManagerInstance Instance
    {
        get
        {
            if (_instance == null)
            {
                if (Application.isEditor)
                {
                    _instance = new EditorPurchaseManagerInstance();
                }
                else if (Application.platform == RuntimePlatform.WP8Player)
                {
                    _instance = new UnibillWP8PurchaseManagerInstance();
                }
                else if (Constants.IsPremium)
                {
                    _instance = new UnibillPremiumPurchaseManager();
                }
                else
                {
                    _instance = new UnibillPurchaseManagerInstance();
                }
            }
            return _instance;
        }
    }

    #endregion
}
