/*
 * Shows the gold earned while away, or a shop reward, counting the amount up from zero over three
 * seconds. OnEnable hides the collect buttons in shop mode and disables collecting until the count
 * finishes. When the timer reaches its target, the collect button is enabled and, in shop mode, a
 * timed action credits the shop gold and hides the panel. The collect buttons log analytics, call
 * UnityADSClass.ShowADS and, when ads are removed, credit the offline total once or twice through
 * COLLECTADS.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic;

public class UICollectMaskPanel : MonoBehaviour
{
	public Text _WelcomeText;
	public Text _GoldText;
	public Button _CollectButton;
	public Button _DoubleGoldButton;
	/// <summary>
	/// The amount currently shown in offline mode, reset to 0 by ReSetTimer.
	/// </summary>
	private float _currentChangeGold;
	private TimeCounter time = new TimeCounter ();
    private TimedAction m_TimedAct;

    public bool m_Receive;

    /// <summary>
    /// Selects the entry in both shop tip arrays, so it must be 0 to 3.
    /// </summary>
    public int m_ShopIndex;
	private string[] m_ShopTipsTextCn = new string[] { "4小时", "24小时", "7天", "14天" };
	private string[] m_ShopTipsTextEn = new string[] { "4Hour", "24Hour", "7Day", "14Day" };

    /// <summary>
    /// Switches the text, the buttons and the reward source between the shop gold pair and the
    /// offline total.
    /// </summary>
    public bool m_IsShop;
    /// <summary>
    /// Shop reward as a value-and-index pair, like UserData gold.
    /// </summary>
    public float m_ShopGold;
    public int m_ShopGoldIndex;


    private bool m_CloseDelay;

    string GetWelcomeText()
	{
		switch (GameMain.instance._CurrentGameLanguage) 
		{
		case GameLanguage.Cn:
			return "在您离开期间\n您获得了:";
		case GameLanguage.En:
			return "Welcome Back\nYou Get:";
		default:
			return "Null";
		}
	}

	string GetShopTipsText(int index)
	{
		switch (GameMain.instance._CurrentGameLanguage) 
		{
		case GameLanguage.Cn:
			return "经过 "+ m_ShopTipsTextCn[index] + " \n您获得了:";
		case GameLanguage.En:
			return "After "+ m_ShopTipsTextEn[index] + " \nyou have earned:";
		default:
			return "Null";
		}
	}

	void Awake ()
	{
        time.SetTarget (0);
		time.Start ();
	}

	// Use this for initialization
	void Start () {
		_CollectButton.onClick.AddListener (() => {
			CollectOnClick ();
		});
		_DoubleGoldButton.onClick.AddListener (() => {
			DoubleCollectOnClick ();
		});
	}

	public void UpdateMaskLanguage()
	{
        if (m_IsShop)
        {
            _WelcomeText.text = GetShopTipsText(m_ShopIndex);
        }
        else
        {
            _WelcomeText.text = GameMain.instance.GetGameLanguageText("Welcome");
        }
	}

	/// <summary>
	/// Runs each time the panel appears: the text updates, the count restarts from zero, and any
	/// timed action left from an earlier showing is dropped.
	/// </summary>
	void OnEnable ()
	{
		UpdateMaskLanguage ();
		ReSetTimer ();
        m_TimedAct = null;
        _CollectButton.gameObject.SetActive(!m_IsShop);
        _DoubleGoldButton.gameObject.SetActive(!m_IsShop);

        // The double button stays disabled, because ButtonInteractable only re-enables the single
        // collect button.
        _DoubleGoldButton.interactable = false;
        ButtonInteractable(false);
    }

	public void ReSetTimer()
	{
		//获得的金币 从0 开始计算
		_currentChangeGold = 0;
		time.SetTarget (3);
		time.Start ();
	}

	public void SetTimerTarGet( float time)
	{
		this.time.SetTarget (time);
		this.time.Start ();
	}

		
	//金币滚动的文本
	void Update ()
	{
	    if (m_TimedAct != null)
	    {
	        m_TimedAct.Update();
        }

		// Each frame of the count-up shows Lerp(0, total, Completion). Offline mode reads the live
		// UserData total, and its index comes from _TotalDamageIndex.
		if (time.HasTarget () && time.ReachTarget () == false) {
			time.Update ();
		    if (!m_CloseDelay)
		    {
		        if (m_IsShop)
		        {
		            _GoldText.text = GameMain.instance.GetCompanyStr(Mathf.Lerp(0, m_ShopGold, time.Completion), m_ShopGoldIndex);
                }
                else
		        {
		            _currentChangeGold = Mathf.Lerp (0, UserData.instance._TotalDamage, time.Completion);
		            _GoldText.text = GameMain.instance.GetCompanyStr (_currentChangeGold, UserData.instance._TotalDamageIndex);
		        }
		    }
            
        }

		// On completion, collecting is enabled and the timer is reset to a zero target, which ends
		// the count-up.
		if (time.HasTarget () && time.ReachTarget () == true) 
		{
		    if (m_IsShop)
		    {
                // LerpChangeGold receives the old gold before ADD replaces it, so the animation
                // starts from the previous amount.
                m_TimedAct = new TimedAction(()=>{
		            GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, m_ShopGold, m_ShopGoldIndex, 1.5f);
		            // ADD returns only the value, and the new index is read from
		            // MathfExpand.ADDIndex right after it.
		            UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, m_ShopGold, m_ShopGoldIndex);
		            UserData.instance.goldIndex = MathfExpand.ADDIndex;
		            UserData.instance.SaveAsync();
		            gameObject.SetActive(false);
                }, 1f, 1f);

                m_TimedAct.Start();
            }

			ButtonInteractable (true);
			SetTimerTarGet (0);
		}
	}

	/// <summary>
	/// Stops the count-up and logs an event whose value is the index of the first unlocked big
	/// ball, or the list count when none is unlocked. Gold is credited here only when ads are
	/// removed.
	/// </summary>
	public void CollectOnClick()
	{
		SetTimerTarGet (0);
		int index = 0;
		for (index = 0; index < UserData.instance.unlockBigBall.Count; index++) {
			if (UserData.instance.unlockBigBall [index])
				break;
		}
		string str = "click_offline_collect : Level-" + UserData.instance.level;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent (str, index);
		UnityADSClass.ShowADS (2);

		if (UserData.instance.removeADS) {
			GameMain.worldRoot.StartGoldEffectOBJ (20, _GoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, false);
			COLLECTADS (1);
		}
			

	}

	/// <summary>
	/// Multiplies only the value and leaves the index as is: a total of 3.5 with index 2 and doubel
	/// 2 credits 7 with index 2. The total is then zeroed so it cannot be collected twice, and the
	/// changes are saved before the ball panels refresh and the panel hides.
	/// </summary>
	void COLLECTADS(int doubel = 1)
	{
		GameMain.uiMain.LerpChangeGold (UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * doubel, UserData.instance._TotalDamageIndex, 1.5f);
		UserData.instance.gold = MathfExpand.ADD (UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * doubel, UserData.instance._TotalDamageIndex);
		UserData.instance.goldIndex = MathfExpand.ADDIndex;
		UserData.instance._TotalDamage = 0;
		UserData.instance._TotalDamageIndex = 0;
		UserData.instance.SaveAsync ();
		GameMain.instance._CanSaveUserData = true;
		GameMain.uiMain._BottomPanels [1].CheckBallItemButtonInfo ();
		GameMain.uiMain._BottomPanels [2].CheckBigBallItemButtonInfo ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Follows the same flow as CollectOnClick but uses ad 3, 40 gold effects and a doubled credit,
	/// and logs the level as the event value.
	/// </summary>
	void DoubleCollectOnClick()
	{
		SetTimerTarGet (0);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("click_offline_collectDouble", UserData.instance.level);
		UnityADSClass.ShowADS (3);

		if (UserData.instance.removeADS) {
			GameMain.worldRoot.StartGoldEffectOBJ (40, _GoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
			COLLECTADS (2);
		}
			
	}

	public void ButtonInteractable(bool on)
	{
		_CollectButton.interactable = on;
	}
}
