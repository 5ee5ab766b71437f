// Stand-in for NGUI's UIPanel: keeps its alpha.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha { get; set; } = 1;
}
