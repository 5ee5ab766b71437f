/*
 * Victory screen: exit loads the main menu scene with true passed, and confirm closes the screen.
 */
using UnityEngine;

public class WinScreen : BaseInterface 
{

    public void OnExitClick()
    {
        Persistant.LoadLevel("1-MainMenu",true);
    }
    public void onConfirmClick()
    {
        StartCoroutine(Close());
    }

}
