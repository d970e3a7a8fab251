/*
 * Runs a single persistent game controller. Awake loads UserData, picks the display language and a
 * screen profile, and Update drives a logic scheduler and a timed action that counts down boosts
 * and the free diamond refresh. When focus is lost or the app quits, world state and a timestamp
 * are copied into UserData. When focus returns, the elapsed wall time is subtracted from the
 * timers and offline earnings are added. It also formats values that are stored as a number plus a
 * CompanyData unit index, and returns Chinese or English labels. The static instance, worldRoot
 * and uiMain fields are shared with other classes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using CProj;
using GameAnalyticsSDK;
using GameBasic;

/// <summary>
/// Persisted as an int in userdata.currentGameLanguage, so reordering members changes how saved
/// languages are read back.
/// </summary>
public enum GameLanguage
{
    Cn,
    En,
}

/// <summary>
/// Chosen in StartResolvingPowerType from the exact pixel size of the screen.
/// </summary>
public enum ResolvingPowerType
{
    Common,    // 通用
    IphoneX,
    GooglePixel,
    [Obsolete("暂时只有谷歌")]
    AndroidAllScreen,
    IpadMINI,
    Ipad,
}

public class GameMain : MonoBehaviour
{
    public GameLanguage _CurrentGameLanguage;

    public Action _ChenkGoldPay;

    /// <summary>
    /// Set by the first instance to run Awake; later instances destroy only their GameMain
    /// component, not their GameObject.
    /// </summary>
    public static GameMain instance;
    public static WorldRoot worldRoot;
    public static UIMain uiMain;

    public static List<Action> initActions = new List<Action>();    // 进行初始化

    public ResolvingPowerType m_ResLvingPowerType = ResolvingPowerType.Common;
    public AudioSource m_AudioSource;
    private bool paused;
    /// <summary>
    /// Receives mLogicLoopIndex every frame through OnLocalLoop, before the index is incremented,
    /// so the first frame passes 0.
    /// </summary>
    public LogicScheduler mLogicScheduler = new LogicScheduler();
    private int mLogicLoopIndex = 0;
    private TimedAction m_MainTimeAction;
    public BallBody _BallBody;
    public BigBallBody _BigBallBody;
    private List<BallBody> _ballBodyList = new List<BallBody>();
    public List<BallBody> _BallBodyList
    {
        get
        {
            return _ballBodyList;
        }
        set
        {
            _ballBodyList = value;
        }
    }
    /// <summary>
    /// Together with _currentGoldIndex this forms a value and unit-index pair, as GetCompanyStr
    /// formats it. Both are seeded from userdata in Awake and zeroed in CurrengGoldSaveInUserData.
    /// </summary>
    private float _currentGold;
    public float _CurrentGold
    {
        get
        {
            return _currentGold;
        }
        set
        {
            _currentGold = value;
        }
    }
    private int _currentGoldIndex;
    public int _CurrentGoldIndex
    {
        get
        {
            return _currentGoldIndex;
        }
        set
        {
            _currentGoldIndex = value;
        }
    }
    /// <summary>
    /// Setting true freezes time-scaled updates with timeScale 0. Setting false restores 1, which
    /// discards any speed chosen through AddTimeScale.
    /// </summary>
    public bool Paused
    {
        get { return paused; }
        set
        {
            paused = value;
            Time.timeScale = paused ? 0 : 1;
        }
    }

    public int logicLoopIndex
    {
        get { return mLogicLoopIndex; }
    }

    #region 开放中的解锁条件

    /// <summary>
    /// Index matches userdata.EvaluateBoolIndex, which advances each time the prompt opens. Stage 0
    /// needs level 6 or higher, stage 1 needs level 10 and unlockBigBall[0] still false, and stage
    /// 2 needs level 20 and unlockBigBall[1] still false. Every stage also requires a network
    /// connection, and any other index returns false.
    /// </summary>
    public bool EvaluateBool(int index)
    {
        if (index == 0)
        {
            return userdata.level >= 6 && !GameController.instance.NotNetWork();
        }
        else if (index == 1)
        {
            return !userdata.unlockBigBall[0] && userdata.level >= 10 && !GameController.instance.NotNetWork();
        }
        else if (index == 2)
        {
            return  !userdata.unlockBigBall[1] && userdata.level >= 20 && !GameController.instance.NotNetWork();
        }
        else
        {
            return false;
        }
    }

    #endregion

    private void Awake()
    {
        //保证只有一个manager，destory重复的manager
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            Init();
        }
        else
        {
            Debug.LogError("Create multiple GameMain object");
            GameObject.Destroy(this);
        }

        // Prefabs are loaded from Resources only when none was assigned in the inspector.
        if (_BallBody == null)
        {
            _BallBody = Resources.Load<BallBody>("Prefabs/BallBody/BallBody");
        }
        if (_BigBallBody == null)
        {
            _BigBallBody = Resources.Load<BigBallBody>("Prefabs/BallBody/BigBallBody");
        }

        // Update ticks this action every frame, and the action runs the boost and refresh
        // countdown.
        m_MainTimeAction = new TimedAction(()=> {
            UpdateGainBuffTime();
        }, 3);
        StartResolvingPowerType();

        // UserData.Init has run in Init before this point for the first instance, so
        // UserData.instance is read after initialization.
        userdata = UserData.instance;
        _currentGold = userdata.currentCollect;
        _currentGoldIndex = userdata.currentCollectIndex;

        // On the first run, Simplified Chinese selects Cn and any other system language, including
        // Traditional Chinese, selects En. The choice is saved as an int, and later runs cast the
        // stored int back.
        if (userdata.firstGame)
        {
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                _CurrentGameLanguage = GameLanguage.Cn;
            }
            else
            {
                _CurrentGameLanguage = GameLanguage.En;
            }
            userdata.currentGameLanguage = (int)_CurrentGameLanguage;
            userdata.SaveAsync();
        }
        else
        {
            _CurrentGameLanguage = (GameLanguage)userdata.currentGameLanguage;
        }
    }

    /// <summary>
    /// 根据不同机型的分辨率调整分辨率的类型，以此对应不同的参数。
    /// </summary>
    private void StartResolvingPowerType()
    {
        //IphoneX
        if (Screen.width == 1125 && Screen.height == 2436)
        {
            m_ResLvingPowerType = ResolvingPowerType.IphoneX;
            Debug.LogError("ResolvingPowerType: IphoneX");
        }
        //Google_Pixel_2_XL
        if (Screen.width == 1440 && Screen.height == 2880)
        {
            m_ResLvingPowerType = ResolvingPowerType.GooglePixel;
            Debug.LogError("ResolvingPowerType: GooglePixel");
        }
        //AndroidAllScreen
        if (Screen.width == 1080 && Screen.height == 2160)
        {
            m_ResLvingPowerType = ResolvingPowerType.AndroidAllScreen;
            Debug.LogError("ResolvingPowerType: AndroidAllScreen");
        }
        //IpadMINI
        if (Screen.width == 768 && Screen.height == 1024)
        {
            m_ResLvingPowerType = ResolvingPowerType.IpadMINI;
        }
        //Ipad
        if (Screen.width == 1536 && Screen.height == 2048)
        {
            m_ResLvingPowerType = ResolvingPowerType.Ipad;
        }
    }
    private void Init()
    {
        Debug.LogFormat("{0}: Init", typeof(GameMain).Name);
        // GameController.instance must already exist here, because its audio source is taken for
        // button sounds.
        Application.targetFrameRate = 60;
        m_AudioSource = GameController.instance.m_AudioSource;
        UserData.Init();
    }
    private void Start()
    {
        UnityADSClass.ShowADS(1);
    }
    /// <summary>
    /// 按钮音频
    /// </summary>
    public void PlayButtonAudio()
    {
        // Plays the source's assigned clip, and only while audio is enabled in the user settings.
        if(userdata.audio)
        {
            m_AudioSource.PlayOneShot(m_AudioSource.clip);
        }
    }
    
    void Update()
    {
        // The scheduler sees the index before it is incremented, and the timed action runs after
        // both.
        OnLocalLoop();
        mLogicLoopIndex++;

        if(m_MainTimeAction != null)
        {
            m_MainTimeAction.Update();
        }
    }

    public string GetGameLanguageText(string value)
    {
        if (_CurrentGameLanguage == GameLanguage.Cn)
        {
            // Looks the key up in the language table and returns the entry's Cn or En text.
            return GameResInfo.instance.GameLanguageDataDIC[value].Cn;
        }
        else if (_CurrentGameLanguage == GameLanguage.En)
        {
            return GameResInfo.instance.GameLanguageDataDIC[value].En;
        }
        else
        {
            return "Null";
        }
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    void UpdateGainBuffTime()
    {
        if (userdata.tapXSixTime > 0)
        {
            userdata.tapXSixTime--;
            uiMain._BottomPanels[0]._GainItemList[0].UpdateGainText();
        }
        else if(userdata.tapXSixTime <= 0)
        {
            userdata.tapXSixTime = 0;
            userdata.SaveAsync();
            if(uiMain._BottomPanels[0] != null)
            {
                uiMain._BottomPanels[0]._GainItemList[0].UpdateGainText();
                // tapXSixTime was just set to 0, so the base-damage branch is taken, showing
                // currentBallDamage[0] with its unit index.
                uiMain._BottomPanels[1]._BallItemList[0]._ItemDamageText.text = userdata.tapXSixTime > 0 ? instance.GetCompanyStr(userdata.currentBallDamage[0] * 6, userdata.currentBallDamageIndex[0]) : instance.GetCompanyStr(userdata.currentBallDamage[0], userdata.currentBallDamageIndex[0]);
                uiMain._BottomPanels[1]._BallItemList[0]._ItemDamageText.color = Color.white;
            }
        }

        if (userdata.speedDoubleTime > 0)
        {
            userdata.speedDoubleTime--;
            uiMain._BottomPanels[0]._GainItemList[1].UpdateGainText();
        }
        else if (userdata.speedDoubleTime <= 0)
        {
            userdata.speedDoubleTime = 0;
            userdata.SaveAsync();
            uiMain._BottomPanels[0]._GainItemList[1].UpdateGainText();
            if(worldRoot != null)
            {
                worldRoot.AllBallSpeedDouble(false);
            }
        }

        if (userdata.revenueDoubleTime > 0)
        {
            userdata.revenueDoubleTime--;
            uiMain._BottomPanels[0]._GainItemList[2].UpdateGainText();
        } else if(userdata.revenueDoubleTime <= 0)
        {
            userdata.revenueDoubleTime = 0;
            userdata.SaveAsync();
            uiMain._BottomPanels[0]._GainItemList[2].UpdateGainText();
            userdata.temporaryMultiple = 0;
        }
        //评价
        if(userdata.EvaluateBoolIndex <= 2 && !userdata.InGetEvaluat && uiMain != null && EvaluateBool(userdata.EvaluateBoolIndex))
        {
            uiMain._EvaluatePanel.gameObject.SetActive(true);
            userdata.EvaluateBoolIndex++;
            //统计评价(打开情况 关卡-次数)
            string eventStr = "evaluate_open : Level-" + userdata.level;
            GameAnalytics.NewDesignEvent(eventStr, Time.time);
        }

        //砖石自动刷新
        if(userdata.currentfreeCount < userdata.freeCount && uiMain != null)
        {
            if(userdata.currentfreeCount > 0)
            {
                uiMain._BottomPanels[4].FreeDiamondOpen(1);
            }
            
            if(userdata.freeRefreshTime > 0)
            {
                userdata.freeRefreshTime--;
                if (userdata.freeRefreshTime <= 0)
                {
                    userdata.freeRefreshTime = 0;
                    userdata.currentfreeCount = userdata.freeCount;
                    uiMain._BottomPanels[4].FreeDiamondOpen(1);
                }
                if(userdata.currentfreeCount <= 0)
                {
                    uiMain._BottomPanels[4].FreeDiamondClose(1);
                }
            }
        }

        // Saves on every tick, whether or not anything changed.
        userdata.SaveAsync();
    }

    /// <summary>
    /// Cycles the speed 1→2→3→1. From a paused 0 it goes to 1, because 0+1 does not exceed 3.
    /// </summary>
    public void AddTimeScale()
    {
        Time.timeScale += 1;
        if (Time.timeScale > 3)
            Time.timeScale = 1;
        
    }

    /// <summary> 这是序列化时间为 时:分:秒 的格式 </summary>
    public string FloatInHMS(float time)
    {
        float h  = 0;
        float m = 0;
        float s = time;

        //剩余的秒数
        float lastTime = time % 3600;
        h = Mathf.Floor(time / 3600);
        m = Mathf.Floor(lastTime / 60);
        s = Mathf.Floor(lastTime % 60);

        return string.Format("{0}:{1}:{2}", h > 0 ? h : 0, m > 0 ? m : 0, s);
    }

    /// <summary>
    /// 专门测试失去焦点后砖石刷新的方法
    /// </summary>
    void IsIPoneFocus()
    {
        // userdata.version holds the DateTime.Now string written on the last focus loss or quit.
        // Formatting and parsing both use the current culture.
        TimeSpan freeSpan = DateTime.Now - Convert.ToDateTime(userdata.version);
        // Unlike OnApplicationFocus, this version also saves immediately after the refresh check
        // and does not check the panel count before using panel 4.
        userdata.freeRefreshTime = userdata.freeRefreshTime - (float)freeSpan.TotalSeconds;
        if(userdata.freeRefreshTime <= 0)
        {
            userdata.freeRefreshTime = 0;
            userdata.currentfreeCount = userdata.freeCount;
            if(uiMain != null)
            {
                uiMain._BottomPanels[4].FreeDiamondOpen(1);
            }
        }
        userdata.SaveAsync();

        //增益当前的剩余时间
        if(userdata.tapXSixTime > 0)
        {
            userdata.tapXSixTime -= (float)freeSpan.TotalSeconds;
            if (userdata.tapXSixTime <= 0)
            {
                userdata.tapXSixTime = 0;
            }
        }
        if (userdata.speedDoubleTime > 0)
        {
            userdata.speedDoubleTime -= (float)freeSpan.TotalSeconds;
            if (userdata.speedDoubleTime <= 0)
            {
                userdata.speedDoubleTime = 0;
            }
        }
        if (userdata.revenueDoubleTime > 0)
        {
            userdata.revenueDoubleTime -= (float)freeSpan.TotalSeconds;
            if (userdata.revenueDoubleTime <= 0)
            {
                userdata.revenueDoubleTime = 0;
            }
        }
        //计算金币
        if (!UnityADSClass.m_ADSPlaying)
        {
            if (freeSpan.TotalSeconds >= 5)
            {
                // Offline earnings are the recorded damage, doubled, times the seconds away: 10 ×
                // 2 × 60 s gives 1200. AsForFloat normalizes the value against its unit index, and
                // MathfForIndex must be read right after it to get the matching new index.
                userdata._TotalDamage = (userdata._TotalDamage * 2) * (float)freeSpan.TotalSeconds;
                userdata._TotalDamage = MathfExpand.AsForFloat(userdata._TotalDamage, userdata._TotalDamageIndex);
                userdata._TotalDamageIndex = MathfExpand.MathfForIndex;

                if (userdata._TotalDamage > 1)
                {
                    uiMain.SwitchCollectMask(true, false);
                }
            }
        }
        userdata.SaveAsync();

    }

    /// <summary>
    /// Focus gain subtracts the time spent away from the timers; focus loss saves the world state
    /// and a timestamp.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {

        if (focusStatus)
        {
            // Elapsed time since the timestamp saved when focus was lost or the app quit.
            TimeSpan freeSpan = DateTime.Now - Convert.ToDateTime(userdata.version);
            userdata.freeRefreshTime = userdata.freeRefreshTime - (float)freeSpan.TotalSeconds;
            if (userdata.freeRefreshTime <= 0)
            {
                userdata.freeRefreshTime = 0;
                userdata.currentfreeCount = userdata.freeCount;
                if (uiMain != null && uiMain._BottomPanels.Count > 0)
                {
                    uiMain._BottomPanels[4].FreeDiamondOpen(1);
                }
            }
            //增益当前的剩余时间
            if (userdata.tapXSixTime > 0)
            {
                userdata.tapXSixTime -= (float)freeSpan.TotalSeconds;
                if (userdata.tapXSixTime <= 0)
                {
                    userdata.tapXSixTime = 0;
                }
            }
            if (userdata.speedDoubleTime > 0)
            {
                userdata.speedDoubleTime -= (float)freeSpan.TotalSeconds;
                if (userdata.speedDoubleTime <= 0)
                {
                    userdata.speedDoubleTime = 0;
                }
            }
            if (userdata.revenueDoubleTime > 0)
            {
                userdata.revenueDoubleTime -= (float)freeSpan.TotalSeconds;
                if (userdata.revenueDoubleTime <= 0)
                {
                    userdata.revenueDoubleTime = 0;
                }
            }
            //计算金币
            if (!UnityADSClass.m_ADSPlaying)
            {
                // Earnings are granted only when no ad is playing and the player was away for at
                // least 5 seconds.
                if (freeSpan.TotalSeconds >= 5)
                {
                    userdata._TotalDamage = (userdata._TotalDamage * 2) * (float)freeSpan.TotalSeconds;
                    userdata._TotalDamage = MathfExpand.AsForFloat(userdata._TotalDamage, userdata._TotalDamageIndex);
                    userdata._TotalDamageIndex = MathfExpand.MathfForIndex;
                    
                    if (userdata._TotalDamage > 1)
                    {
                        uiMain.SwitchCollectMask(true, false);
                    }
                }
            }
            userdata.SaveAsync();
        }

        // The per-square lists are rebuilt from scratch, so their length and order follow
        // worldRoot._squareParent. Dead squares are stored as HP 0 with unit index 0.
        if (!focusStatus)
        {
            userdata._CurrentHitDamage = worldRoot._CurrentHitDamage;
            userdata._CurrentHitDamageIndex = worldRoot._CurrentHitDamageIndex;
            userdata._SquareTotalHP = worldRoot._LifeSquareTotalHP;
            userdata._SquareTotalHPIndex = worldRoot._LifeSquareTotalHPIndex;
            userdata.currentSquareHPList = new List<float>();
            userdata.currentSquareHPIndexList = new List<int>();
            for (int i = 0; i < worldRoot._squareParent.Count; i++)
            {
                userdata.currentSquareHPList.Add(worldRoot._squareParent[i]._CurrentHP);
                userdata.currentSquareHPIndexList.Add(worldRoot._squareParent[i]._CurrentHPIndex);
                if (worldRoot._squareParent[i]._IsDie)
                {
                    userdata.currentSquareHPList[i] = 0;
                    userdata.currentSquareHPIndexList[i] = 0;
                }
            }
            //是否在播放看广告，退到后台就不会统计金币了
            if (!UnityADSClass.m_ADSPlaying)
            {
                //保存当前金币
                if (worldRoot.StatisticsBallDamage() > 0)
                {
                    userdata._TotalDamage = 0;
                    userdata._TotalDamage = worldRoot.StatisticsBallDamage();
                    userdata._TotalDamageIndex = worldRoot.totalDamageIndex;
                }

                // The timestamp is written only when _CanSaveUserData is set or on the first game.
                // Otherwise the next focus gain measures elapsed time from an older stamp.
                // Clearing firstGame here means Awake stops detecting the system language on later
                // runs.
                if (_CanSaveUserData)
                {
                    userdata.version = DateTime.Now.ToString();
                }
                if (userdata.firstGame)
                {
                    userdata.version = DateTime.Now.ToString();
                    userdata.firstGame = false;
                }
            }
            userdata.SaveAsync();
        }

    }

    /// <summary>
    /// Decides whether focus loss and quit write a new timestamp into userdata.version.
    /// </summary>
    public bool _CanSaveUserData;
    /// <summary>
    /// Cached in Awake; every method that reads it must run after Awake.
    /// </summary>
    private UserData userdata;

    /// <summary>
    /// Takes the same snapshot as a focus loss, but without the check for a playing ad.
    /// </summary>
    void OnApplicationQuit()
    {
        userdata._CurrentHitDamage = worldRoot._CurrentHitDamage;
        userdata._CurrentHitDamageIndex = worldRoot._CurrentHitDamageIndex;
        userdata._SquareTotalHP = worldRoot._LifeSquareTotalHP;
        userdata._SquareTotalHPIndex = worldRoot._LifeSquareTotalHPIndex;
        userdata.currentSquareHPList = new List<float>();
        userdata.currentSquareHPIndexList = new List<int>();
        for (int i = 0; i < worldRoot._squareParent.Count; i++)
        {
            userdata.currentSquareHPList.Add(worldRoot._squareParent[i]._CurrentHP);
            userdata.currentSquareHPIndexList.Add(worldRoot._squareParent[i]._CurrentHPIndex);
            if(worldRoot._squareParent[i]._IsDie)
            {
                userdata.currentSquareHPList[i] = 0;
                userdata.currentSquareHPIndexList[i] = 0;
            }
        }
        //保存当前金币
        if(worldRoot.StatisticsBallDamage() > 0)
        {
            userdata._TotalDamage = 0;
            userdata._TotalDamage = worldRoot.StatisticsBallDamage();
            userdata._TotalDamageIndex = worldRoot.totalDamageIndex;
        }

        if (_CanSaveUserData)
        {
            userdata.version = DateTime.Now.ToString();
        }

        if(userdata.firstGame)
        {
            userdata.version = DateTime.Now.ToString();
            userdata.firstGame = false;
        }      
        userdata.SaveAsync();
    }

    /// <summary>
    /// Divides by 1000 while the value exceeds 999, at most CompanyData.Count times, and counts the
    /// divisions to pick a suffix. For example, 1,234,567 becomes about 1.23 with index 2, giving
    /// "1.2" plus CompanyData[2].company. Values of 999 or less show as integers with no suffix.
    /// </summary>
    public string NumericalConversion(float num)
    {
        int companyindex = 0;
        double resultNum = num;
        for (int i = 0; i < GameResInfo.instance.CompanyData.Count; i++)
        {
            if (resultNum > 999)
            {
                resultNum = resultNum * 0.001f;
                companyindex++;
            }
        }
        return companyindex != 0 ? resultNum.ToString("0.0") + GameResInfo.instance.CompanyData[companyindex].company : resultNum.ToString("0");
    }

    #region 1.0
    /// <summary>
    /// 根据index存入现有的单位
    /// </summary>
    public int GetMathfIndex(int currentindex)
    {
        // Returns the argument unchanged.
        return currentindex;
    }

    /// <summary>
    /// 根据index存入现有的单位 返回单位字符
    /// </summary>
    public string GetCompanyStr(float num, int index)
    {
        // No scaling is done, because num is already expressed in unit index. For example, (2.5,
        // 1) gives "2.5" plus CompanyData[1].company, and index 0 prints an integer.
        return num.ToString(index != 0 ? "0.0" : "0") + GameResInfo.instance.CompanyData[index].company;
    }
    #endregion

    #region "复制NumericalConversion的方法 用于传importNumberIndex"
    /// <summary>
    /// Same algorithm as the float overload; overload resolution picks it for double arguments.
    /// </summary>
    public string NumericalConversion(double num)
    {
        int companyindex = 0;
        double resultNum = num;
        for (int i = 0; i < GameResInfo.instance.CompanyData.Count; i++)
        {
            if (resultNum > 999)
            {
                resultNum = resultNum * 0.001f;
                companyindex++;
            }
        }
        return companyindex != 0 ? resultNum.ToString("0.0") + GameResInfo.instance.CompanyData[companyindex].company : resultNum.ToString("0");
    }
    #endregion

    /// <summary>
    /// The threshold is &gt;= 1000, not &gt; 999, so it differs only for values between 999 and
    /// 1000. It also overwrites userdata.goldIndex, the unit index that CurrengGoldSaveInUserData
    /// passes to MathfExpand.ADD.
    /// </summary>
    public string NumericalConversionS(float num)
    {
        int companyindex = 0;
        for (int i = 0; i < GameResInfo.instance.CompanyData.Count; i++)
        {
            if (num >= 1000f)
            {
                num = num * 0.001f;
                companyindex++;
            }
        }
        userdata.goldIndex = companyindex;
        return companyindex != 0 ? num.ToString("0.0") + GameResInfo.instance.CompanyData[companyindex].company : num.ToString("0");
    }

    /// <summary>
    /// Display name of the current language, shown in its own script.
    /// </summary>
    public string GetGameLanguageText()
    {
        if (_CurrentGameLanguage == GameLanguage.Cn)
        {
            return "简体中文";
        }
        else if (_CurrentGameLanguage == GameLanguage.En)
        {
            return "English";
        }
        else
        {
            return "Null";
        }
    }

    public string GetSettingTitleText(int index)
    {
        // Index selects a settings row. Row 1 returns a fixed label that is not looked up in the
        // language table.
        switch(index)
        {
            case 0:
                return GetGameLanguageText("RemoveADS");
            case 1:
                return "4G";
            case 2:
                return GetGameLanguageText("Language");
            case 3:
                return GetGameLanguageText("Mute");
            case 4:
                return GetGameLanguageText("Privacy");
            default:
                return "Null";
        }
    }

    public string GetSwtichAuidoText(bool onoff)
    {
        // true yields the close word and false the open word. A language other than Cn or En falls
        // through to "Null".
        if(onoff)
        {
            if (_CurrentGameLanguage == GameLanguage.Cn)
            {
                return "关";
            }
            else if (_CurrentGameLanguage == GameLanguage.En)
            {
                return "Close";
            }
        } else
        {
            if (_CurrentGameLanguage == GameLanguage.Cn)
            {
                return "开";
            }
            else if (_CurrentGameLanguage == GameLanguage.En)
            {
                return "Open";
            }
        }
        return "Null";
    }

    void OnLocalLoop()
    {
        // logic
        mLogicScheduler.OnLogicLoop(mLogicLoopIndex);
    }
    /// <summary>
    /// Wraps Application.Quit in a static method so it can be called without an instance.
    /// </summary>
    public static void Quit()
    {
        Application.Quit();
    }

    #region 获取当前金币

    /// <summary>
    /// 获取当前金币 保存到本地数据
    /// </summary>
    /// <param name="doubel"> 双倍收益值 </param>
    public void CurrengGoldSaveInUserData(int doubel = 1)
    {
        // MathfExpand.ADD adds two value and unit-index pairs. ADDIndex must be read right after
        // it to get the result's index. doubel scales the pending amount, so 2 doubles it.
        userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, (_currentGold * doubel), _currentGoldIndex);
        userdata.goldIndex = MathfExpand.ADDIndex;
        _currentGold = 0;
        _currentGoldIndex = 0;
        // Pending gold is zeroed in memory and in the save, so the same amount cannot be added
        // twice. Panels 1 and 2 then refresh their buttons against the new gold.
        userdata.currentCollect = _currentGold;
        userdata.currentCollectIndex = _currentGoldIndex;
        userdata.SaveAsync();

        uiMain._BottomPanels[1].CheckBallItemButtonInfo();
        uiMain._BottomPanels[2].CheckBigBallItemButtonInfo();
    }

    #endregion

    #region buff

    /// <summary>
    /// Index selects an entry in GainInfo, and the current language picks its cnname or enname.
    /// </summary>
    public string GetGainName(int index)
    {
        if (_CurrentGameLanguage == GameLanguage.Cn)
        {
            return GameResInfo.instance.GainInfo[index].cnname;
        }
        else if (_CurrentGameLanguage == GameLanguage.En)
        {
            return GameResInfo.instance.GainInfo[index].enname;
        }
        else
        {
            return "Null";
        }
    }

    /// <summary>
    /// The index order (0 tap ×6, 1 speed double, 2 revenue double) matches _GainItemList in
    /// UpdateGainBuffTime. Any other index returns 0.
    /// </summary>
    public float GetGainItemBuffTime(int index)
    {
        if(index == 0)
        {
            return userdata.tapXSixTime;
        } else if(index == 1)
        {
            return userdata.speedDoubleTime;
        } else if(index == 2)
        {
            return userdata.revenueDoubleTime;
        } else
        {
            return 0;
        }

    }

    /// <summary>
    /// Short labels for the boost items. A language other than Cn or En returns "Null".
    /// </summary>
    public string GetGainItemTimeText()
    {
        if (_CurrentGameLanguage == GameLanguage.Cn)
        {
            return "时间:";
        }
        else if (_CurrentGameLanguage == GameLanguage.En)
        {
            return "Time:";
        }
        else
        {
            return "Null";
        }
    }

    public string GetGainItemButText()
    {
        if (_CurrentGameLanguage == GameLanguage.Cn)
        {
            return "延长";
        }
        else if (_CurrentGameLanguage == GameLanguage.En)
        {
            return "Extend";
        }
        else
        {
            return "Null";
        }
    }

    public string GetGainItemButTextN()
    {
        if (_CurrentGameLanguage == GameLanguage.Cn)
        {
            return "增益";
        }
        else if (_CurrentGameLanguage == GameLanguage.En)
        {
            return "Boost";
        }
        else
        {
            return "Null";
        }
    }

    #endregion

    #region ball

    /// <summary>
    /// isBigball selects BigBallBodyData instead of BallBodyData, and the same index is used in
    /// either table.
    /// </summary>
    public string GetBallName(int index, bool isBigball = false)
    {
        if (!isBigball)
        {
            if (_CurrentGameLanguage == GameLanguage.Cn)
            {
                return GameResInfo.instance.BallBodyData[index].cnname;
            }
            else if (_CurrentGameLanguage == GameLanguage.En)
            {
                return GameResInfo.instance.BallBodyData[index].enname;
            }
            else
            {
                return "Null";
            }
        }
        else
        {
            if (_CurrentGameLanguage == GameLanguage.Cn)
            {
                return GameResInfo.instance.BigBallBodyData[index].cnname;
            }
            else if (_CurrentGameLanguage == GameLanguage.En)
            {
                return GameResInfo.instance.BigBallBodyData[index].enname;
            }
            else
            {
                return "Null";
            }
        }
        

    }

    #endregion
}
