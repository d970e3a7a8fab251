/*
 * Bootstraps the game. The first instance becomes the static instance, and when no GameMain exists
 * yet it initialises persistence and the data tables and creates the GameMain object; it then caps
 * the frame rate at 60. Start brings up the analytics SDKs, Update optionally shows a frame-time
 * readout, and NotNetWork reports whether there is no connectivity.
 */
using UnityEngine;
using LitJson;
using System;

public class GameController : MonoBehaviour {
    public static GameController instance;

    public GameLanguage m_CurrentGameLanguage = GameLanguage.En;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Skipped when a GameMain already exists, so only one is ever created. GamePersist and
        // GameResInfo are both initialised before GameMain is created.
        if (null == GameMain.instance)
        {


            GamePersist.Init();

            GameResInfo.Init();


            new GameObject("GameMain", new Type[] { typeof(GameMain) });

        }

        Application.targetFrameRate = 60;
    }

    public Purchaser m_Purchaser;


    // Use this for initialization
    void Start () {
        GameAnalyticsSDK.GameAnalytics.Initialize();

        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY","Android");
    }
	
    public bool m_EditTest;
    string m_NetWorkeTimeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";

    public AudioSource m_AudioSource;
    public DateTime m_NetWorkeTime;

    [Header("FPS")]
    public bool m_ShowFPS;
    int count = 0;
	float deltaTime;
    public float showTime = 1f;
    // Update is called once per frame
    void Update () {
        if (m_ShowFPS)
        {
            // Averages over showTime seconds: 60 frames in 1.0 s shows 16.7 ms and 60 FPS. Both
            // counters restart after each readout.
            count++;
            deltaTime += Time.deltaTime;
            if (deltaTime >= showTime)
            {
                float fps = count / deltaTime;
                float ms = deltaTime * 1000.0f / count;
                string text = string.Format("Delay：{0:0.0} ms; FPS: {1:0.}", ms, fps);
                count = 0;
                deltaTime = 0;
                // The readout is dropped while GameMain or its UI is absent.
                if (GameMain.instance != null && GameMain.uiMain != null)
                {
                    GameMain.uiMain.m_FPSPanle.text = text;
                }
            }
        }
    }

    public bool NotNetWork()
    {
        // Only NotReachable counts as having no network; reachability through a carrier or a local
        // network counts as connected.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool isEU()
    {
        return false;
    }
}
