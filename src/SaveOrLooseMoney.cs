/*
 * Small dialog that either opens and initializes the save menu or closes itself through the base
 * Close coroutine.
 */
using UnityEngine;

public class SaveOrLooseMoney : BaseInterface
{
    public void OpenSaveMenu()
    {
        SaveMenuNGUI save = MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>();
        save.Initialize();
    }
    public void CloseWindow()
    {
        StartCoroutine(Close());
    }



}
