/*
 * Holds the text label of one partition item.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIPartitionItem : MonoBehaviour
{
    public Text m_PartitionText;
}
