/*
 * Window showing a squad's formation, initialized with whether the squad's player is human. Every
 * close goes through the overridden Close, which first pushes formation changes back to the squad.
 * In campaign 1 the back action also destroys tutorial objects. On the wp8 platform, Return or
 * Escape triggers the back action only while the tutorial counter is 59.
 */
using UnityEngine;
using System.Collections;

public class SquadOverviewWindowNGUI : BaseInterface
{
    #region fields

    [SerializeField]
    private SquadFormationGUI _squadFormationGui;

    #endregion

    #region methods

    public void Initiazlise(Squad squad)
    {
        _squadFormationGui.Initialize(squad, squad.Player.IsHuman, true);
    }

    public void OnCloseButtonPush()
    {
        StartCoroutine(Close());
    }

    public override IEnumerator Close()
    {
        _squadFormationGui.PushChangesToSquad();
        return base.Close();
    }

    public override void OnButtonBackPush()
    {
        if (MenuLoader.CampaignIndex == 1)
        {
            TutoralObject.DestroyObjects();
        }
        OnCloseButtonPush();
    }
    void Update()
    {
        if (PlatformChecker.wp8platform && MenuLoader.CampaignIndex == 1)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (GlobalTutorial.tutorialcount == 59)
                {
                    OnButtonBackPush();
                    
                }
            }
        }
    }
    #endregion
}
