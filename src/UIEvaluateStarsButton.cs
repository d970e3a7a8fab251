/*
 * Holds one rating star's button, filled-state mask and rect for UIEvaluatePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEvaluateStarsButton : MonoBehaviour
{
    public RectTransform m_Rect;
    public GameObject m_StarsMask;
    public Button m_StarsButton;
}
