/*
 * Tutorial victory screen whose exit loads the main menu scene, passing false.
 */
using UnityEngine;

public class TutorialWinScreen : BaseInterface 
{

    public void OnExitClick()
    {
        Persistant.LoadLevel("1-MainMenu", false);
    }


}
