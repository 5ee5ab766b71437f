/*
 * One opponent card: clicking it raises OnClick carrying the shown player name, and disables the
 * attack button for one second so a quick second click does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerToFightEventArgs : System.EventArgs
{
    public string opponentname { get; set; }
}
public class PlayerToFight : MonoBehaviour
{
    public UILabel PlayerName;
    public UILabel PlayerClan;
    public UILabel PlayerLevel;
    public UILabel PlayerReitingPlace;
    public UIButton AttackButton;

    public delegate void DelegateOnClick(PlayerToFightEventArgs e);
    /// <summary>
    /// Starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public event DelegateOnClick OnClick = delegate { };


    public bool ready = false;
    public int lvl = 0;

    public GameObject Ultra;

    public void SetUltraPlayer()
    {
        Ultra.SetActive(true);
    }

    public void OnClickMethod()
    {
        Debug.Log("card click");
        AttackButton.enabled = false;
        AttackButton.state = UIButtonColor.State.Disabled;
        StartCoroutine(ActivateButton());
        PlayerToFightEventArgs e = new PlayerToFightEventArgs();
        e.opponentname = PlayerName.text;
        OnClick(e);   
    }
    IEnumerator ActivateButton()
    {
        yield return new WaitForSeconds(1f);
        AttackButton.state = UIButtonColor.State.Normal;
        AttackButton.enabled = true;
    }
}
