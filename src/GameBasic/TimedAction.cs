/*
 * Runs an action once after a delay, then every interval seconds, or only once when interval is
 * not positive; Update must be called each frame.
 */
using System;
using UnityEngine;

namespace GameBasic
{
    /// <summary>
    /// 定时动作：delay秒后执行一次，之后每interval秒执行一次（interval为0时只执行一次）
    /// </summary>
    public class TimedAction
    {
        public float interval;
        private Action action;
        private float delay;
        private float time;
        private bool done;

        public TimedAction(Action action, float delay, float interval = 1)
        {
            this.action = action;
            this.delay = delay;
            this.interval = interval;
            Start();
        }

        public void Start()
        {
            // Time starts at minus the delay and the action fires once it reaches zero: with delay
            // 2, it fires on the first Update at which two seconds have built up.
            time = -delay;
            done = false;
        }

        public void Update()
        {
            if (done)
            {
                return;
            }
            time += Time.deltaTime;
            if (time < 0)
            {
                return;
            }
            action();
            if (interval > 0)
            {
                // Subtracting keeps the leftover time, but only one run happens per Update, so an
                // interval shorter than a frame falls behind.
                time -= interval;
            }
            else
            {
                done = true;
            }
        }
    }
}
