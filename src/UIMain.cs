/*
 * Drives the main game screen: a top bar with the gold balance, level and collect button, five
 * bottom tabs built at startup, a tutorial pointer with its masks, and developer shortcuts. Gold
 * amounts travel as a value paired with an index from MathfExpand and are shown through
 * GetCompanyStr. Awake wires the buttons and adjusts the layout for tall screens, and Start builds
 * the bottom panels and fills the top bar. Update then plays three timed animations: the gold
 * count-up started by LerpChangeGold, the collect button's press bounce, and the tutorial
 * pointer's glide started by TipsMoveTo. Most changes to UserData are followed by SaveAsync.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using UnityEngine.SceneManagement;

public class UIMain : MonoBehaviour {

	/// <summary>
	/// Panel names in tab order. InitBottomPanel uses each position as the panel's _ID, and other
	/// code relies on this order: 0 is gain items, 1 is ball items, 2 is prestige, and 3 is the
	/// shop, where OpenBottomPanel also shows the game gold counter.
	/// </summary>
	public static string[] BOTTOM_PANEL_NAME = { "GainPanel", "BallPanel", "PrestigePanel", "ShopPanel", "SettingPanel" };

    [Header("EUAgreement")]
    public GameObject EUAgreement;
    [Header("Developer Mode")]
    public bool m_DeveloperMode = false;
    public RectTransform m_DeveloperModePanel;
    public Button m_TimeScaleButton;
    public Button m_AddGoldButton;
    public Button m_AddLevelButton;
    public Text m_FPSPanle;
    [Header("Tips & Mask")]
    public Transform m_Tips;
    public GameObject m_TopMask;
    public GameObject m_BottomMask;
    public GameObject m_ButtonMask;
    public GameObject m_ButtonPos;
    /// <summary>
    /// Drives the tutorial pointer's glide in Update toward m_TipsTarGetPos, which TipsMoveTo sets.
    /// </summary>
    TimeCounter m_TipsTimer = new TimeCounter();
    Vector2 m_TipsTarGetPos;
    [Header("TopPanel")]
	public RectTransform _TopPanelRect;
	public Text _AssetsText;
	public Image _AssetsImage;
	public Text _GoldTipsText;
	public Text _LevelText;
    public Slider _LevelSlider;
    public Button _CollectButton;
    public Text _CollectButText;
	[Header("BottomPanel")]
	public RectTransform _BottomPanelBody;
    public List<UIBottomPanel> _BottomPanels = new List<UIBottomPanel>();
    public UIBottomToggle _BottomToggle;
    public GameObject _BottomContent;
    public GameObject _GameGoldPanel;
    public Text _GameGoldText;
    [Header("CenterPanel")]
    public RectTransform _CenterPanelBody;
    public Transform _ScreenCenter;
    [Header("EvaluatePanel")]
    public GameObject _EvaluatePanel;
    [Header("CollectMask")]
    public UICollectMaskPanel _CollectMask;
    [Header("PerstigeTipsPanel")]
    public UIPerstigeTipsPanel _PerstigeTipsPanel;
    [Header("Prefabs")]
    public GameObject _BottomPanelPrefab;
    [Header("Screen Point")]
    public Transform pointDL;
    public Transform pointDR;
    public Transform pointUL;
    public Transform pointUR;
    UserData userdata;

	float currentChangeGold;
    float currentGold, addGold;

    /// <summary>
    /// Start amount and gain of the running count-up, set by the five-argument LerpChangeGold.
    /// Update lerps the balance from m_CurrentGold to userdata.gold and shows m_AddGold as the
    /// gain.
    /// </summary>
    float m_CurrentGold, m_AddGold;
    int m_CurrentGoldIndex, m_AddGoldIndex;
    /// <summary>
    /// timer runs the gold count-up, and m_ButEffectTimer runs the collect button's scale-back
    /// after release.
    /// </summary>
    TimeCounter timer = new TimeCounter();
    TimeCounter m_ButEffectTimer = new TimeCounter();

    public Vector2 m_FreeDOffset = new Vector2(-20f, 0f);
    public Color m_Beige;
    public Vector2 m_FreeDStartPos;
    public Sprite m_FreeDStartImage;
    public Sprite m_FreerChangeImage;
    public bool m_Evalue = true;
    void Awake () {
		GameMain.uiMain = this;
        // Developer tools are forced off here whatever the Inspector holds, so their panel starts
        // hidden.
        m_DeveloperMode = false;
        m_DeveloperModePanel.gameObject.SetActive(m_DeveloperMode);
        userdata = UserData.instance;
        m_TimeScaleButton.onClick.AddListener(GameMain.instance.AddTimeScale);
        // Adds 500 at the player's own gold index. The index of the result is read from
        // MathfExpand.ADDIndex right after the ADD call.
        m_AddGoldButton.onClick.AddListener(() => { userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, 500, userdata.goldIndex); userdata.goldIndex = MathfExpand.ADDIndex; userdata.SaveAsync(); });
        // Index 2 is the prestige panel, which rechecks its items against the raised level.
        m_AddLevelButton.onClick.AddListener(() => { userdata.level += 10; userdata.SaveAsync(); _BottomPanels[2].CheckPrestigeItemInfo(); });

        // Fallbacks for when the Inspector references are left empty.
        if (_BottomContent == null) _BottomContent = transform.Find("BottomPanel/Content").gameObject;
        if (_BottomPanelPrefab == null) _BottomPanelPrefab = Resources.Load<GameObject>("Prefabs/UI/BottomPanel");
        _CollectButton.onClick.AddListener(() =>
        {
            // With nothing to collect, the click does nothing.
            if (GameMain.instance._CurrentGold == 0) return;
            // While the tutorial is active, the pointer moves on to step 2 and the reward is
            // requested directly; otherwise ad 8 is shown.
            if (userdata.adoptTips)
            {
                TipsMoveTo(2);
                UnityADSClass ads = new UnityADSClass();
                ads.GetADSReward("8_1");
            }
            if (!userdata.adoptTips)
            {
                UnityADSClass.ShowADS(8);
            }
        });

        // Both timers start with a zero target. LerpChangeGold and EventTirggerPointUp later give
        // them real durations.
        timer.target = 0;
        timer.Start();

        m_ButEffectTimer.SetTarget(0);
        m_ButEffectTimer.Start();

        m_FPSPanle.gameObject.SetActive(GameController.instance.m_ShowFPS);

        // On these tall-screen types the top bar moves down 50 and grows by 100, and the bottom
        // bar moves up 25 and grows by 50. The center moves down 25 and shrinks by 150, the same
        // height the two bars gain.
        if (GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.IphoneX ||
            GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.GooglePixel ||
            GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.AndroidAllScreen)
        {
            _TopPanelRect.anchoredPosition = new Vector2(_TopPanelRect.anchoredPosition.x, _TopPanelRect.anchoredPosition.y - 50f);
            _TopPanelRect.sizeDelta = new Vector2(_TopPanelRect.sizeDelta.x, _TopPanelRect.sizeDelta.y + 100f);
            _CenterPanelBody.anchoredPosition = new Vector2(_CenterPanelBody.anchoredPosition.x, _CenterPanelBody.anchoredPosition.y - 25f);
            _CenterPanelBody.sizeDelta = new Vector2(_CenterPanelBody.sizeDelta.x, _CenterPanelBody.sizeDelta.y - 150f);
            _BottomPanelBody.anchoredPosition = new Vector2(_BottomPanelBody.anchoredPosition.x, _BottomPanelBody.anchoredPosition.y + 25f);
            _BottomPanelBody.sizeDelta = new Vector2(_BottomPanelBody.sizeDelta.x, _BottomPanelBody.sizeDelta.y + 50f);
        }

        //EU
        if (GameController.instance.isEU() == true && userdata.firstGame == true)
        {
            // The agreement only appears on the first game, and only for EU players.
            EUAgreement.SetActive(true);
        }
    }

    // Use this for initialization
    void Start () {
        
        UpdateGameGold();
        // The bottom panels are built here and not in Awake, so _BottomPanels stays empty until
        // Start has run. Code that indexes it, such as the add-level button, must run after that.
        InitBottomPanel();

		m_FreerChangeImage = Resources.Load<Sprite>("Textures/UI/ShopImage/ShopImage_11");

		_AssetsText.text = GameMain.instance.GetCompanyStr(userdata.gold, userdata.goldIndex);
		_LevelText.text = userdata.level + " Level";
        _CollectButText.text = GameMain.instance.GetGameLanguageText("Collect") + "\n" + GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex);

        // Guards the division below against a zero total HP on a fresh save. Reads the saved values:
        // WorldRoot restores them only in its own Start, after this one.
        if (userdata._CurrentHitDamage != 0 && userdata._SquareTotalHP != 0)
            _LevelSlider.value = MathfExpand.CompareMax(userdata._CurrentHitDamage, userdata._CurrentHitDamageIndex,
                userdata._SquareTotalHPIndex) / userdata._SquareTotalHP;
    }

    /// <summary>
    /// Enlarges the collect button to 1.1 on pointer-down, but only while it can be pressed.
    /// </summary>
    public void EventTirggerPointDown()
    {
        if(_CollectButton.interactable)
        {
            _CollectButton.transform.localScale = Vector3.one * 1.1f;
        }
    }

    public void EventTirggerPointUp()
    {
        // Update then lerps the scale back toward one over half a second.
        m_ButEffectTimer.SetTarget(0.5f);
        m_ButEffectTimer.Start();
    }
	// Update is called once per frame
	void Update () {
		// Gold count-up. While the timer runs, the button is locked and the gain is shown. The
		// balance text moves from m_CurrentGold to userdata.gold and is formatted with the current
		// goldIndex.
		if (timer.HasTarget () && !timer.ReachTarget())
        {
            timer.Update();
            if (_CollectButton.interactable) { _CollectButton.interactable = false; _GoldTipsText.gameObject.SetActive(true); _GoldTipsText.text = GameMain.instance.GetCompanyStr(m_AddGold, m_AddGoldIndex); }
            currentChangeGold = Mathf.Lerp(m_CurrentGold, userdata.gold, timer.Completion);
            _AssetsText.text = GameMain.instance.GetCompanyStr(currentChangeGold, userdata.goldIndex);
        }
        // When the count-up ends, the button is re-enabled and the gain text is hidden.
        if(timer.HasTarget() && timer.ReachTarget() && !_CollectButton.interactable) {
            _CollectButton.interactable = true; _GoldTipsText.gameObject.SetActive(false);
        }
        if(m_ButEffectTimer.HasTarget() && !m_ButEffectTimer.ReachTarget())
        {
            m_ButEffectTimer.Update();
            // Each frame lerps from the current scale rather than from a fixed start, so the
            // return eases out instead of moving at a steady rate.
            _CollectButton.transform.localScale = Vector3.Lerp(_CollectButton.transform.localScale,Vector3.one, m_ButEffectTimer.Completion);
        }
        if(m_TipsTimer.HasTarget() && !m_TipsTimer.ReachTarget())
        {
            m_TipsTimer.Update();
            // The pointer eases toward its target the same way, starting each frame from its
            // current position.
            m_Tips.transform.position = Vector3.Lerp(m_Tips.transform.position, m_TipsTarGetPos, m_TipsTimer.Completion);
        }
	}

	/// <summary>
	/// Creates one panel from the prefab for each name, in order. Nothing is built when no content
	/// parent was found.
	/// </summary>
	void InitBottomPanel() {
        
        if (_BottomContent != null) {
            _BottomPanels.Clear();
            for (int i = 0; i < BOTTOM_PANEL_NAME.Length; i++) {
                UIBottomPanel uIBottomPanel = Instantiate(_BottomPanelPrefab, _BottomContent.transform).GetComponent<UIBottomPanel>();
                uIBottomPanel.name = BOTTOM_PANEL_NAME[i];
                uIBottomPanel._ID = i;
                _BottomPanels.Add(uIBottomPanel);
            }
        }
	}
    /// <summary>
    /// Shows only the chosen panel; an index outside the list hides every panel. The game gold
    /// panel is visible only on the shop tab, index 3.
    /// </summary>
    public void OpenBottomPanel(int index) {
        _GameGoldPanel.SetActive((index == 3) ? true : false);
        for (int i = 0; i < _BottomPanels.Count; i++) {
            if (i == index) {
                _BottomPanels[i].gameObject.SetActive(true);
            } else {
                _BottomPanels[i].gameObject.SetActive(false);
            }
        }
    }
    public void OpenEvaluatePanel() {
        _EvaluatePanel.gameObject.SetActive(true);
    }
    public void SwitchPerstigeTipsPanel(bool onoff)
    {
        _PerstigeTipsPanel.gameObject.SetActive(onoff);
    }
    /// <summary>
    /// Turns every item button on the gain panel, index 0, on or off together.
    /// </summary>
    public void SwitchGainItem(bool onoff) {
        for (int i = 0; i < _BottomPanels[0]._GainItemList.Count; i++) {
            _BottomPanels[0]._GainItemList[i]._ItemButton.interactable = onoff;
        }
    }
    public void SwitchCollectMask(bool on, bool isShop = false) {
        _CollectMask.m_IsShop = isShop;
        _CollectMask.gameObject.SetActive(on);
    }
    /// <summary>
    /// Refreshes the top bar from the world's live values. The slider shows the damage dealt so far
    /// against the current square's total HP, with the damage brought to the HP's index. The live
    /// collect amount is also stored in userdata so that UpdateGameLanguage can rebuild the button
    /// text, and the data is then saved.
    /// </summary>
    public void UpdateTopPanelInfo() {
		_AssetsText.text = GameMain.instance.GetCompanyStr(userdata.gold, userdata.goldIndex);
		_LevelText.text = userdata.level + " Level";
        _LevelSlider.value = MathfExpand.CompareMax(GameMain.worldRoot._CurrentHitDamage, GameMain.worldRoot._CurrentHitDamageIndex,
                GameMain.worldRoot._LifeSquareTotalHPIndex) / GameMain.worldRoot._LifeSquareTotalHP;
        userdata.currentCollect = GameMain.instance._CurrentGold;
        userdata.currentCollectIndex = GameMain.instance._CurrentGoldIndex;
        _CollectButText.text = GameMain.instance.GetGameLanguageText("Collect") + "\n" + GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex);
        userdata.SaveAsync(); 
    }

    public void UpdateGameGold() {
        _GameGoldText.text = userdata.gameGold + "G";
    }

    /// <summary>
    /// Fixes the slider range to 0 to 1, which matches the ratio that Start and UpdateTopPanelInfo
    /// assign.
    /// </summary>
    public void UpdateLevelSliderInfo() {
        _LevelSlider.minValue = 0;
        _LevelSlider.maxValue = 1;
    }

    public void LerpChangeGold(float currentgold, float addgold) {
        currentGold = currentgold;
        addGold = addgold;
        
        timer.SetTarget(1.5f);
        timer.Start();
    }
    /// <summary>
    /// Starts a count-up lasting t seconds. Update shows addGold as the gain and moves the balance
    /// from currentGold toward userdata.gold, so the display ends at whatever userdata.gold holds
    /// when the timer finishes.
    /// </summary>
    public void LerpChangeGold(float currentGold, int currentGoldIndex, float addGold, int addGoldIndex, float t = 1.5f)
    {
        m_CurrentGold = currentGold;
        m_CurrentGoldIndex = currentGoldIndex;
        m_AddGold = addGold;
        m_AddGoldIndex = addGoldIndex;
        timer.SetTarget(t);
        timer.Start();
    }

    public void UpdateGameLanguage()
    {
        for (int i = 0; i < _BottomPanels.Count; i++)
        {
            _BottomPanels[i].UpdateGameLanguage();
        }
        _BottomToggle.UpdateGameLanguage();
        // Uses the collect amount saved by UpdateTopPanelInfo rather than the live value from
        // GameMain.
        _CollectButText.text = GameMain.instance.GetGameLanguageText("Collect") + "\n" + GameMain.instance.GetCompanyStr(userdata.currentCollect, userdata.currentCollectIndex);
    }
    /// <summary>
    /// Ends the tutorial and saves that it is finished, so the collect button stops routing to the
    /// tutorial step.
    /// </summary>
    public void CloseTips()
    {
        m_Tips.gameObject.SetActive(false);
        m_TopMask.SetActive(false);
        m_BottomMask.SetActive(false);
        m_ButtonMask.SetActive(false);
        userdata.adoptTips = false;
        userdata.SaveAsync();
    }
    /// <summary>
    /// Shows the pointer with all masks, then places it per step. Step 0 puts it at tipspos shifted
    /// by (0.25, -0.3). Step 1 puts it beside the collect button with the top mask off. Step 2 puts
    /// it beside m_ButtonPos with the top and bottom masks off. Any other index keeps every mask on
    /// and leaves the pointer where it was.
    /// </summary>
    public void StartTipsPos(Vector2 tipspos, int index = 0)
    {
        m_Tips.gameObject.SetActive(true);
        m_TopMask.SetActive(true);
        m_BottomMask.SetActive(true);
        m_ButtonMask.SetActive(true);
        if (index == 0) { m_Tips.transform.position = tipspos; m_Tips.transform.position = new Vector2(m_Tips.transform.position.x + 0.25f,
            m_Tips.transform.position.y - 0.3f); }
        Vector3 offset = new Vector3(0.5f, -0.5f, 0);
        if (index == 1) { m_TopMask.SetActive(false);
            m_Tips.transform.position = _CollectButton.transform.position + offset;
        }
        if (index == 2) { m_TopMask.SetActive(false); m_BottomMask.SetActive(false); m_Tips.transform.position = m_ButtonPos.transform.position + new Vector3(-0.5f, 0.5f, 0f);
            m_Tips.transform.rotation = new Quaternion(0, 0, 130, 0); }
    }
    /// <summary>
    /// Glides the pointer over 1.5 seconds instead of moving it at once: step 1 heads for the
    /// collect button and step 2 for the second item of the ball panel. For any other index the
    /// target stays as it was. The step is saved.
    /// </summary>
    public void TipsMoveTo(int index)
    {
        m_TipsTimer.SetTarget(1.5f);
        m_TipsTimer.Start();
        Vector2 offset = new Vector2(0.5f, -0.5f);
        if (index == 1) { m_TopMask.SetActive(false);
            m_TipsTarGetPos = _CollectButton.transform.position;
            m_TipsTarGetPos += offset;
        }
        if (index == 2) { m_TipsTarGetPos = _BottomPanels[1]._BallItemList[1]._ItemButton.transform.position;
            m_TipsTarGetPos += new Vector2(-0.5f, 0.5f);
            m_Tips.transform.rotation = new Quaternion(0, 0, 130, 0);
            m_BottomMask.SetActive(false);
        }
        userdata.adoptTipsIndex = index;
        userdata.SaveAsync();
    }

    private void ADSSAVETOPPANEL(int range)
    {
        // A range of 0 collects once over 2 seconds, and any other value doubles the gain over 4
        // seconds; for example, _CurrentGold 30 with range 1 shows a gain of 60. userdata.gold is
        // read before CurrengGoldSaveInUserData runs, so the count-up starts from that balance and
        // ends at the value userdata.gold holds afterwards.
        LerpChangeGold(userdata.gold, userdata.goldIndex, GameMain.instance._CurrentGold * ((range == 0) ? 1 : 2), GameMain.instance._CurrentGoldIndex, (range == 0) ? 2f : 4f);
        GameMain.instance.CurrengGoldSaveInUserData((range == 0) ? 1 : 2);
        UpdateTopPanelInfo();
    }
    public void GetFreeDiamonds()
    {
        // Grants 4 game gold, saves, and then redraws the game gold counter.
        userdata.gameGold += 4;
        userdata.SaveAsync();
        UpdateGameGold();
    }
}
