/*
 * Deactivates its GameObject hideTime seconds after every enable, so each reactivation starts a
 * fresh countdown.
 */
using UnityEngine;

/// <summary>
/// 自动隐藏物体
/// </summary>
public class AutoHide : MonoBehaviour
{
    public float hideTime = 4.0f;   //隐藏时间
    void OnEnable()
    {
        Invoke("Hdie", hideTime);
    }
    private void Hdie()
    {
        gameObject.SetActive(false);
    }
}
