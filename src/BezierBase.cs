/*
 * Flies an object along a quadratic Bezier curve from a start point to an end point in a set time,
 * then calls an optional callback and deactivates the object. InitEmit sets the curve and starts
 * the flight, and Update moves the object each frame until it arrives.
 */
using System;
using UnityEngine;

/// <summary>
/// 金币特效：沿二次贝塞尔曲线飞向目标
/// </summary>
public class BezierBase : MonoBehaviour
{
    public float jumpHeight;
    public float MoveSpeed = 1;
    public Rigidbody2D _Rig2D;
    public GameObject m_Trail;
    private Vector2 m_From;
    private Vector2 m_Control;
    private Vector2 m_To;
    private Action m_OnArrive;
    private float m_Duration;
    private float m_Time;
    private bool m_Flying;

    public void InitEmit(Vector2 from, Vector2 to, Action onArrive, float seconds)
    {
        // 隐藏的金币不飞
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        _Rig2D.simulated = false;
        m_From = from;
        m_To = to;
        // The control point is the midpoint raised by jumpHeight. From (0,0) to (2,0) with
        // jumpHeight 1 it is (1,1), and the curve peaks at y 0.5.
        m_Control = (from + to) / 2 + Vector2.up * jumpHeight;
        m_OnArrive = onArrive;
        // A MoveSpeed of 2 halves the flight time.
        m_Duration = seconds / MoveSpeed;
        m_Time = 0;
        m_Flying = true;
        transform.position = from;
    }

    void Update()
    {
        if (!m_Flying)
        {
            return;
        }
        m_Time += Time.deltaTime;
        float t = Mathf.Clamp01(m_Time / m_Duration);
        transform.position = (1 - t) * (1 - t) * m_From + 2 * (1 - t) * t * m_Control + t * t * m_To;
        if (t >= 1)
        {
            m_Flying = false;
            if (m_OnArrive != null)
            {
                m_OnArrive();
            }
            // Deactivation comes after the callback. Until the object is reactivated, further
            // InitEmit calls return early.
            gameObject.SetActive(false);
        }
    }
}
