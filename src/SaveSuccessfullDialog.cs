/*
 * Confirmation dialog whose Exit handler closes it through the base Close coroutine.
 */
using UnityEngine;

public class SaveSuccessfullDialog : BaseInterface 
{

    public void Exit()
    {
        StartCoroutine(Close());
    }


}
