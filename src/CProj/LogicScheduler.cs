/*
 * Runs the actions queued in GameMain.initActions once each per loop. The queue is copied and
 * cleared before any action runs, so an action that queues another makes it wait for the next
 * loop.
 */
using System;
using System.Collections.Generic;

namespace CProj
{
    /// <summary>
    /// 逻辑调度：每帧执行GameMain.initActions中等待的初始化动作，各执行一次
    /// </summary>
    public class LogicScheduler
    {
        public void OnLogicLoop(int loopIndex)
        {
            if (GameMain.initActions.Count == 0)
            {
                return;
            }
            List<Action> actions = new List<Action>(GameMain.initActions);
            GameMain.initActions.Clear();
            foreach (Action action in actions)
            {
                action();
            }
        }
    }
}
