/*
 * Measures frames per second against real time, recomputing every 0.25 s by default through a
 * GameBasic.TimedAction that advances only when Update is called. The lambda divides the frames
 * rendered since the last sample by the real seconds elapsed, so 15 frames in 0.25 s gives 60.
 */
using UnityEngine;
using Timer = GameBasic.TimedAction;

public class FPSCounter
{
    public int fps;
    private Timer updater;
    public const float DEFAULT_REFRESH_TIME = 0.25f;
    public FPSCounter()
    {
        fps = 0;
        int frameRendered = Time.renderedFrameCount;
        float time = Time.realtimeSinceStartup;
        updater = new GameBasic.TimedAction(() => {
           
            float d = Time.realtimeSinceStartup - time;
            // If the elapsed time is zero or negative, the interval is used instead, which keeps
            // the division finite.
            d = d <= 0 ? updater.interval : d;

            fps = (int)((Time.renderedFrameCount - frameRendered) / d);
            time = Time.realtimeSinceStartup;
            frameRendered = Time.renderedFrameCount;
           
        }, 0, DEFAULT_REFRESH_TIME);
        updater.Start();
        Debug.LogError(fps);
    }
    public float UpdateInterval
    {
        get { return updater.interval; }
        set { updater.interval = value; }
    }
    public void Update()
    {
        updater.Update();
    }

}
