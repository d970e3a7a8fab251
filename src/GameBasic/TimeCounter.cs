/*
 * Accumulates frame time from zero until it reaches a set target, and reports progress as a
 * fraction.
 */
using UnityEngine;

namespace GameBasic
{
    /// <summary>
    /// 计时器：从0开始累加Time.deltaTime，直到目标时间
    /// </summary>
    public class TimeCounter
    {
        public float target;
        private float count;

        public float Completion
        {
            // With target 2 and 0.5 s counted this is 0.25; past the target it stays at 1.
            get { return Mathf.Clamp01(count / target); }
        }

        public void SetTarget(float t)
        {
            target = t;
        }

        public void Start()
        {
            count = 0;
        }

        public void Update()
        {
            count += Time.deltaTime;
        }

        public bool HasTarget()
        {
            return target > 0;
        }

        public bool ReachTarget()
        {
            // A target of zero or less is reached before any Update.
            return count >= target;
        }
    }
}
