using UnityEngine;

/// <summary>
/// The quest panel of the quest window.
/// </summary>
public class QuestInfoPanelNGUI : MonoBehaviour
{
    public enum ViewType
    {
        Preview
    }
}
