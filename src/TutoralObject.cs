using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial's hints on screen.
/// </summary>
public static class TutoralObject
{
    #region fields

    private static readonly List<GameObject> _objects = new List<GameObject>();

    #endregion

    #region properties

    /// <summary>
    /// The hint the tutorial shows when it starts again.
    /// </summary>
    public static int startwith { get; set; }

    public static bool alreadystarted { get; set; }

    #endregion

    #region methods

    /// <summary>
    /// Shows a step's hint; the step holds the player until its action is done.
    /// </summary>
    public static void StartTutfrom(int step)
    {
        DestroyObjects();
        startwith = step;
        alreadystarted = true;
        GlobalTutorial.step9softlock = true;
        _objects.Add(Object.Instantiate(Resources.Load<GameObject>("Tutorial/Step" + step)));
    }

    /// <summary>
    /// Removes the hints. stepDone: the player did what the step asked, so the tutorial moves on;
    /// restart: the tutorial starts again from startwith.
    /// </summary>
    public static void DestroyObjects(bool stepDone = false, bool restart = false)
    {
        foreach (GameObject hint in _objects)
        {
            Object.Destroy(hint);
        }
        _objects.Clear();
        if (stepDone)
        {
            GlobalTutorial.tutorialcount++;
        }
        if (restart)
        {
            alreadystarted = false;
        }
    }

    #endregion
}
