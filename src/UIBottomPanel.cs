/*
 * Builds and drives one scrollable bottom panel, with _ID choosing its kind: 0 timed gain items, 1
 * balls, 2 big balls, 3 the shop with section headers, 4 settings. Start instantiates one card per
 * slot from the matching prefab, fills it from UserData, GameMain and GameResInfo, wires its
 * button to a click handler, and keeps the cards in per-kind lists that later refreshes index by
 * slot number. Click handlers spend currency held as a float plus a separate index through
 * MathfExpand, update UserData, refresh the affected cards, then save with SaveAsync. Several
 * methods reach other panel instances through GameMain.uiMain._BottomPanels, so the ball and
 * big-ball panels must have finished InitItem before those calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using GameAnalyticsSDK;
public class UIBottomPanel : MonoBehaviour
{
    /// <summary>
    /// Child path Awake uses to find the content RectTransform when the inspector left _Content
    /// empty.
    /// </summary>
    public const string FIND_PANELCONTENT_ROUTE_NAME = "Scroll View/Viewport/Content";

    /// <summary>
    /// Resource path prefixes: the Get...Image helpers append the slot index, so gain slot 2 loads
    /// the Gain_ prefix followed by 2.
    /// </summary>
    public const string RES_GAINITEMIMAGE_PATH = "Textures/UI/GainImage/Gain_";
    public const string RES_BALLIMAGE_PATH = "Textures/BallImage/Ball_";
    public const string RES_BIGBALLIMAGE_PATH = "Textures/BigBallImage/BigBall_";

    /// <summary>
    /// Shared button sprites, loaded once in Awake and swapped onto card buttons to show the lock,
    /// unlock and level-up states.
    /// </summary>
    public const string RES_LEVELUPIMAGE_PATH = "Textures/LevelUpImage";
    public const string RES_LOCKIMAGE_PATH = "Textures/LockImage";
    public const string RES_UNLOCKIMAGE_PATH = "Textures/UnLockImage";
                                
    public const string RES_SHOPIMAGE_PATH = "Textures/UI/ShopImage/ShopImage_";

    public const string RES_SETTINGIMAGE_PATH = "Textures/UI/SettingImage/Setting_";
    public const string RES_AUIDOCLOSEIMAGE_PATH = "Textures/UI/SettingImage/CloseAudioImage";

    /// <summary>
    /// Prefix for optional per-slot effect prefabs on big-ball cards; a slot with no prefab at this
    /// path gets no effect.
    /// </summary>
    public const string RES_UIBIGBALLEFFECT_PATH = "Prefabs/UIBigBallEffect/UIBigBallEffect_";

    /// <summary>
    /// _ID below selects the panel kind and with it the prefab, item count and card list used: 0
    /// gain, 1 balls, 2 big balls, 3 shop, 4 settings.
    /// </summary>
    [Header("Basic Attributes")]

    public int _ID;

    public RectTransform _Content;
    public HorizontalLayoutGroup _HLG;
    public ContentSizeFitter _CSF;
    public ScrollRect _ScrollRect;
    /// <summary>
    /// Assumed card width in pixels, used only by the content offset formula at the end of
    /// InitItem.
    /// </summary>
    float _ItemWidth = 340f;
    /// <summary>
    /// Written by ReturnItemCount as a side effect; InitItem reads it after its loop to offset the
    /// content.
    /// </summary>
    int _ItemCount;
    /// <summary>
    /// Only the list matching this panel's _ID gets filled; each slot adds exactly one card, so
    /// slot n is element n and handlers index the lists by slot.
    /// </summary>
    [Header("ItemList")]

    public List<UIBottomPanelItem> _GainItemList = new List<UIBottomPanelItem>();
    public List<UIBottomPanelItem> _BallItemList = new List<UIBottomPanelItem>();
    public List<UIBottomPanelItem> _BigBallItemList = new List<UIBottomPanelItem>();
    public List<UIBottomPanelItem> _SettingList = new List<UIBottomPanelItem>();

    /// <summary>
    /// Header cards on the shop panel, stored in the order of _PartitionItemIndex.
    /// </summary>
    public List<UIPartitionItem> _PartitionItemList = new List<UIPartitionItem>();
    /// <summary>
    /// The yellow colour tints an affordable or available button; m_ButtonDisColor tints a disabled
    /// button and its text.
    /// </summary>
    [Header("ColorValue")]
    public Color m_YellowColor;
    public Color m_ButtonDisColor;
    /// <summary>
    /// Shop slots that get a header card inserted before them; position a in this array also picks
    /// the header title through GetPartitionText(a), so slots 0–6, 7–10 and 11 onward form three
    /// sections, matching the ranges ShopItemButtonOnClick handles.
    /// </summary>
    int[] _PartitionItemIndex = {0,7,11};

    UnityADSClass ads = new UnityADSClass();

    [Header("Perfab")]

    public UIBottomPanelItem _GainItem;

    /// <summary>
    /// Prefab shared by ball (_ID 1) and big-ball (_ID 2) cards; the card's _TypeID records which.
    /// </summary>
    public UIBottomPanelItem _BallAndPrestigeItem;

    /// <summary>
    /// Prefab shared by shop (_ID 3) and settings (_ID 4) rows.
    /// </summary>
    public UIBottomPanelItem _ShopAndSettingItem;

    public UIPartitionItem _PartitionItem;

    Sprite _LevelUpImage;

    Sprite _LockImage;

    Sprite _UnLockImage;

    /// <summary>
    /// Cached from UserData.instance in Awake; every builder and handler reads and writes progress
    /// through it.
    /// </summary>
    UserData userdata;
    Sprite GetGainImage(int index)
    {
        return Resources.Load<Sprite>(RES_GAINITEMIMAGE_PATH + index);
    }

    Sprite GetBallImage(int index)
    {
        return Resources.Load<Sprite>(RES_BALLIMAGE_PATH + index);
    }

    Sprite GetBigBallImage(int index)
    {
        return Resources.Load<Sprite>(RES_BIGBALLIMAGE_PATH + index);
    }

    Sprite GetShopImage(int index)
    {
        return Resources.Load<Sprite>(RES_SHOPIMAGE_PATH + index);
    }

    /// <summary>
    /// Settings row 1 reuses the first shop image instead of a Setting_1 sprite; every other row
    /// loads the Setting_ prefix plus its index.
    /// </summary>
    Sprite GetSettingImage(int index)
    {
        if (index == 1)
        {
            return Resources.Load<Sprite>(RES_SHOPIMAGE_PATH + 0);
        }
        return Resources.Load<Sprite>(RES_SETTINGIMAGE_PATH + index);
    }
    public const string RES_LANGUAGEIMAGE_PATH = "Textures/UI/SettingImage/LanguageImage_";
    Sprite GetSettingLanguageImage(int index)
    {
        return Resources.Load<Sprite>(RES_LANGUAGEIMAGE_PATH + index);
    }
    /// <summary>
    /// The audio row shows the Setting_3 sprite while sound is on and a separate close image while
    /// it is off; SettingItemButtonOnClick swaps them on each toggle.
    /// </summary>
    Sprite GetAudioImage(bool onoff)
    {
        if (onoff)
        {
            return Resources.Load<Sprite>(RES_SETTINGIMAGE_PATH + 3);
        }
        else
        {
            return Resources.Load<Sprite>(RES_AUIDOCLOSEIMAGE_PATH);
        }
    }

    string GetSettingText(int index,bool isTitle = false)
    {
        if (isTitle)
        {
            GameMain.instance.GetSettingTitleText(index);
        }
        else
        {
            if (index == 0)
            {
                return "2.99$";
            }
        }
        return "Null";
    }

    /// <summary>
    /// Maps header position 0, 1 or 2 to a localized title through GameMain's language lookup; any
    /// other position yields the literal "Null".
    /// </summary>
    string GetPartitionText(int index)
    {
        if (index == 0)
        {
            return GameMain.instance.GetGameLanguageText("Currency");
        }
        if (index == 1)
        {
            return GameMain.instance.GetGameLanguageText("Multipliers");
        }
        if (index == 2)
        {
            return GameMain.instance.GetGameLanguageText("Timewarps");
        }
        return "Null";
    }
    /// <summary>
    /// Looks up the scroll view and content in the child hierarchy only when the inspector left
    /// them empty, and caches the shared sprites before Start builds any card.
    /// </summary>
    void Awake()
    {
        if (_ScrollRect == null)
        {
            _ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
        }
        if (_Content == null)
        {
            _Content = transform.Find(FIND_PANELCONTENT_ROUTE_NAME).GetComponent<RectTransform>();
        }
        userdata = UserData.instance;

        _LevelUpImage = Resources.Load<Sprite>(RES_LEVELUPIMAGE_PATH);
        _LockImage = Resources.Load<Sprite>(RES_LOCKIMAGE_PATH);
        _UnLockImage = Resources.Load<Sprite>(RES_UNLOCKIMAGE_PATH);

    }
    // Start is called before the first frame update
    void Start()
    {
        InitItem();
    }
    /// <summary>
    /// Runs each time the panel is shown, refreshing affordability because gold may have changed
    /// while it was hidden. On the first enable Unity calls this before Start, when the lists are
    /// still empty, so the checks do nothing then.
    /// </summary>
    private void OnEnable()
    {
        if (_ID == 1)
        {
            CheckBallItemButtonInfo();
        }
        else if (_ID == 2)
        {
            CheckBigBallItemButtonInfo();
        }
    }

    /// <summary>
    /// Sets every gain card's button to the given state, assigning only when it differs. It indexes
    /// _GainItemList up to ReturnItemCount(), which equals that list's length only on the _ID 0
    /// panel, so it must be called on that panel after InitItem.
    /// </summary>
    public void UpdateGainButtonInfo(bool on)
    {
        for (int index = 0; index < ReturnItemCount(); index++)
        {
            if (_GainItemList[index]._ItemButton.interactable != on)
            {
                _GainItemList[index]._ItemButton.interactable = on;
            }
        }
    }

    /// <summary>
    /// Builds the cards once from Start. Each pass instantiates one card for the slot under
    /// _Content, fills its texts and sprites from current data, hooks its button through the
    /// Add...OnClick helper for its kind, stores it in the kind's list and stamps _ItemID.
    /// Afterwards it restyles ball buttons and shifts the content horizontally by half the width by
    /// which the row overflows the bottom panel.
    /// </summary>
    void InitItem()
    {
        // Only the ball panel stays visible; deactivating here doesn't stop the rest of this
        // method, so hidden panels are still fully built.
        if (_ID != 1)
        {
            gameObject.SetActive(false);
        }
        for (int index = 0; index < ReturnItemCount(); index++)
        {
            UIBottomPanelItem item = null;

            if (ReturnID() == 0)
            {
                item = Instantiate(_GainItem, _Content.transform);
                // Gain buttons start disabled unless m_EditTest is set; UpdateGainButtonInfo is
                // what toggles them.
                if (GameController.instance.m_EditTest == false)
                {
                    item._ItemButton.interactable = false;
                }
                item._ItemNameText.text = GameMain.instance.GetGainName(index);
                item._ItemImage.sprite = GetGainImage(index);
                // The button label depends on whether the gain slot still has buff time left, i.e.
                // GetGainItemBuffTime above zero.
                item._ItemButText.text = GameMain.instance.GetGainItemBuffTime(index) > 0 ? GameMain.instance.GetGainItemButText() : GameMain.instance.GetGainItemButTextN();
                item._ItemDamageText.text = GameMain.instance.GetGainItemTimeText() + GameResInfo.instance.GainInfo[index].buttext;
                // 特殊处理 这个ID为0的时候 这个会成为gold 图片大小也要不一样
                if (index == 0)
                {
                    RectTransform rt = item._ItemImage.GetComponent<RectTransform>();
                    rt.sizeDelta = new Vector2(110, rt.sizeDelta.y);
                }
                AddGainItemButtonOnClick(item, index);
                _GainItemList.Add(item);
            }
            else if (ReturnID() == 1)
            {
                item = Instantiate(_BallAndPrestigeItem, _Content.transform);
                // The same prefab serves both families: _ID 1 builds ball cards, the other id in
                // this family (2) builds big-ball cards in the else branch.
                if (_ID == 1)
                {
                    item._TypeID = _ID;
                    item._ItemImage.sprite = GetBallImage(index);
                    item._ItemNameText.text = GameMain.instance.GetBallName(index);
                    // Cost and damage are stored as a float array plus a parallel index array, and
                    // GetCompanyStr formats each pair into one label.
                    item._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
                    item._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
                    item._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
                    
                    // The second ball at level 1 shows a hint mask: "Tap Here" while unlockBall is
                    // still true, "Touch To Upgrade" once that flag is cleared.
                    if(index == 1 && userdata.currentBallLevel[index] == 1)
                    {
                        item._FreeMask.SetActive(true);
                        item._FreeText.text = userdata.unlockBall[index] ? "Tap Here" : "Touch To\nUpgrade";
                    }

                    // A false unlockBall entry marks an owned ball, so only owned cards show their
                    // level text and normal damage colour.
                    if(userdata.unlockBall[index] == false)
                    {
                        item._ItemLevelText.gameObject.SetActive(true);
                        item._ItemDamageText.color = item._StartColor;
                    }
                    if (index == 0)
                    {
                        RectTransform rt = item._ItemImage.GetComponent<RectTransform>();
                        rt.sizeDelta = new Vector2(65, rt.sizeDelta.y);
                        // While tapXSixTime is positive the tap ball's damage label shows six
                        // times its stored damage in yellow: a stored 5 becomes 30, and that
                        // product passes through GetIndex and AsFloat to get the float and index
                        // handed to GetCompanyStr.
                        if(userdata.tapXSixTime > 0)
                        {
                            item._ItemDamageText.color = m_YellowColor;
                            item._ItemButText.color = Color.white;
                            float damage = userdata.tapXSixTime > 0 ? userdata.currentBallDamage[index] * 6 : userdata.currentBallDamage[index];
                            int damageindex = MathfExpand.GetIndex(damage, userdata.currentBallDamageIndex[index]);
                            damage = MathfExpand.AsFloat(damage);
                            item._ItemDamageText.text = GameMain.instance.GetCompanyStr(damage, damageindex);
                        }
                    }
                    AddBallItemButtonOnClick(item, index);
                    _BallItemList.Add(item);
                }
                else
                {
                    item._TypeID = _ID;
                    item._ItemImage.sprite = GetBigBallImage(index);
                    // When an effect prefab exists for this slot it is instantiated under the card
                    // image, so it sits with the ball picture.
                    if (Resources.Load<GameObject>(RES_UIBIGBALLEFFECT_PATH + index) != null)
                    {
                        Instantiate(Resources.Load<GameObject>(RES_UIBIGBALLEFFECT_PATH + index), item._ItemImage.transform);
                    }

                    item._ItemNameText.text = GameMain.instance.GetBallName(index,true);
                    item._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[index];
                    item._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallDamage[index],userdata.currentBigBallDamageIndex[index]);
                    // A true unlockBigBall entry shows the card as locked, with the lock sprite
                    // and an "lv" label of the required level. With needlevel 10, levels below 9
                    // disable the button here; the lock look is applied either way, and
                    // CheckBigBallItemButtonInfo sets the final enabled state when the panel is
                    // shown.
                    if (userdata.unlockBigBall[index])
                    {
                        if(userdata.level < GameResInfo.instance.BigBallBodyData[index].needlevel - 1)
                        {
                            item._ItemButton.interactable = false;
                        }
                        item._ItemButText.text = "lv" + GameResInfo.instance.BigBallBodyData[index].needlevel;
                        item._ItemButImage.sprite = _LockImage;
                        item._ItemButImage.color = m_ButtonDisColor;
                        item._ItemButText.color = m_ButtonDisColor;
                    }
                    else
                    {
                        // Unlocked big balls show their upgrade cost on a yellow level-up button
                        // with their level visible.
                        item._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]);
                        item._ItemButImage.sprite = _LevelUpImage;
                        item._ItemButImage.color = m_YellowColor;
                        item._ItemButText.color = Color.white;
                        item._ItemLevelText.gameObject.SetActive(true);
                        item._ItemDamageText.color = item._StartColor;
                    }
                    AddPrestigeItemButtonOnClick(item, index);
                    _BigBallItemList.Add(item);
                }
            }
            else if (ReturnID() == 2)
            {
                // On the shop panel a header card is created before the slot's own card when the
                // slot is listed in _PartitionItemIndex, so each header sits in the row ahead of
                // its section.
                if (_ID == 3)
                {
                    for (int a = 0; a < _PartitionItemIndex.Length; a++)
                    {
                        if (index == _PartitionItemIndex[a])
                        {
                            UIPartitionItem partition = Instantiate(_PartitionItem, _Content.transform);
                            partition.m_PartitionText.text = GetPartitionText(a);
                            _PartitionItemList.Add(partition);
                        }
                    }
                }
                item = Instantiate(_ShopAndSettingItem, _Content.transform);
                if (_ID == 3)
                {
                    item._ItemImage.sprite = GetShopImage(index);
                    // Shop texts come from GameResInfo.ShopInfo[index], so that table needs at
                    // least as many entries as ReturnItemCount gives for _ID 3, which is 15.
                    item._ItemNameText.text = GameResInfo.instance.ShopInfo[index].content;
                    item._ItemButText.text = GameResInfo.instance.ShopInfo[index].pricetext.ToString();

                    AddShopItemButtonOnClick(item, index);
                }
                else
                {
                    item._ItemNameText.text = GameMain.instance.GetSettingTitleText(index);
                    item._ItemImage.sprite = GetSettingImage(index);
                    if (index == 0)
                    {
                        // Row 0 shows a fixed price label; its click starts purchase id 0 in
                        // SettingItemButtonOnClick.
                        item._ItemButText.text = "2.99$";
                    }
                    else if (index == 1)
                    {
                        // Row 1 records the prefab's original button colour, sprite and position
                        // on uiMain before anything changes, so FreeDiamondOpen and
                        // FreeDiamondClose can restore or offset from them; moving these lines
                        // below the edits would capture altered values.
                        GameMain.uiMain.m_Beige = item._ItemButImage.color;
                        GameMain.uiMain.m_FreeDStartImage = item._ItemButImage.sprite;
                        GameMain.uiMain.m_FreeDStartPos = item._ItemButImage.rectTransform.anchoredPosition;

                        item._ItemButImage.gameObject.SetActive(true);
                        item._ItemButText.alignment = TextAnchor.MiddleRight;
                        item._ItemButText.fontSize = 45;

                        // With free uses left the button shows an 80x100 image and a count such as
                        // "2/5  " for 2 of 5; otherwise it is greyed and disabled, swaps to
                        // m_FreerChangeImage shifted by m_FreeDOffset at 80x80, and shows the
                        // refresh time from FloatInHMS.
                        if (userdata.currentfreeCount > 0)
                        {
                            
                            item._ItemButton.interactable = true;
                            item._ItemButImage.color = Color.white;
                            item._ItemButImage.sprite = GameMain.uiMain.m_FreeDStartImage;
                            item._ItemButImage.rectTransform.anchoredPosition = GameMain.uiMain.m_FreeDStartPos;
                            item._ItemButImage.rectTransform.sizeDelta = new Vector2(80, 100);
                            item._ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount + "  ";
                        }
                        else
                        {
                            item._ItemButton.interactable = false;
                            item._ItemButImage.color = Color.gray;
                            item._ItemButImage.sprite = GameMain.uiMain.m_FreerChangeImage;
                            item._ItemButImage.rectTransform.anchoredPosition = GameMain.uiMain.m_FreeDStartPos;
                            item._ItemButImage.rectTransform.anchoredPosition += GameMain.uiMain.m_FreeDOffset;
                            item._ItemButImage.rectTransform.sizeDelta = new Vector2(80, 80);
                            item._ItemButText.text = GameMain.instance.FloatInHMS(userdata.freeRefreshTime) + " ";
                        }
                    }
                    else if (index == 2)
                    {
                        // Row 2 replaces its button with a dropdown. The value is set before the
                        // listener is added, so this initial assignment doesn't run the handler
                        // that saves and relabels the UI.
                        item._ItemImage.sprite = GetSettingLanguageImage(userdata.currentGameLanguage);
                        item._ItemButton.gameObject.SetActive(false);
                        item._DropDown.gameObject.SetActive(true);
                        item._DropDown.value = userdata.currentGameLanguage;
                        // The listener ignores the passed value and reads the dropdown itself;
                        // item is a fresh local on every loop pass, so each closure keeps its own
                        // row.
                        item._DropDown.onValueChanged.AddListener(a => {
                            SettingDropdownValueChanged(item._DropDown);
                        });
                    }
                    else if (index == 3)
                    {
                        item._ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
                        item._ItemImage.sprite = GetAudioImage(userdata.audio);
                    }
                    else if (index == 4)
                    {
                        item._ItemButText.text = GameMain.instance.GetGameLanguageText("Check");
                        item._ItemNameText.text = GameMain.instance.GetGameLanguageText("Privacy");
                    }
                    // Rows past 4 are built but hidden, and are still added to _SettingList so
                    // list positions keep matching slot numbers.
                    if(index > 4)
                    {
                        item.gameObject.SetActive(false);
                    }
                    AddSettingItemButtonOnClick(item, index);
                    _SettingList.Add(item);
                }
            }
            // Each ReturnID family instantiates one card per pass, so item is set for every kind
            // by this point.
            item._ItemID = index;
        }
        // Called for every panel kind; it only changes anything on the ball panel, since the other
        // panels leave _BallItemList empty.
        CheckBallItemButtonInfo();
        // Worked example: with 26 cards and a 1080-wide bottom panel, 1080 / 340 is about 3.18
        // cards, so val = (26 − 3.18) / 2 × 340, about 3880. _ItemCount was set by ReturnItemCount
        // during the loop.
        float val = (_ItemCount - (GameMain.uiMain._BottomPanelBody.rect.width / _ItemWidth)) / 2f * _ItemWidth;
        _Content.anchoredPosition = new Vector2(val, _Content.anchoredPosition.y);

    }
    /// <summary>
    /// Each gain button runs the ad and analytics handler, then the shared button sound.
    /// </summary>
    public void AddGainItemButtonOnClick(UIBottomPanelItem item,int index)
    {
        item._ItemButton.onClick.AddListener(() => {
            GaninItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        });
    }

    /// <summary>
    /// Logs a design event named for the gain slot with the player level as its value, then passes
    /// index + 4 to UnityADSClass.ShowADS, so slots 0, 1, 2 pass 4, 5, 6. Any other slot logs the
    /// fallback error name.
    /// </summary>
    public void GaninItemButtonOnClick(int index)
    {
        string EventName = "Is Buff - Error";
        if (index == 0)
        {
            EventName = "click_buff_click";
        }
        else if (index == 1)
        {
            EventName = "click_buff_speed";
        }
        else if (index == 2)
        {
            EventName = "click_buff_reward";
        }
        GameAnalytics.NewDesignEvent(EventName, UserData.instance.level);

        UnityADSClass.ShowADS(index + 4);
    }

    /// <summary>
    /// 改变点击事件需要的颜色
    /// </summary>
    /// <param name="color"></param>
    public void ChangeClickItemColor(Color color)
    {
        // Always rewrites ball slot 0's label on the ball panel (_BottomPanels[1]) whichever panel
        // it is called on, applying the same sixfold tap boost as InitItem before setting the
        // given colour.
        float damage = userdata.tapXSixTime > 0 ? userdata.currentBallDamage[0] * 6 : userdata.currentBallDamage[0];
        int damageindex = MathfExpand.GetIndex(damage, userdata.currentBallDamageIndex[0]);
        damage = MathfExpand.AsFloat(damage);
        GameMain.uiMain._BottomPanels[1]._BallItemList[0]._ItemDamageText.text = GameMain.instance.GetCompanyStr(damage, damageindex);
        GameMain.uiMain._BottomPanels[1]._BallItemList[0]._ItemDamageText.color = color;
    }

    void AddBallItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        item._ItemButton.onClick.AddListener(() => {
            BallItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        });
    }


    public void BallItemButtonOnClick(int index)
    {

        // Nothing is bought unless gold, compared as a float-and-index pair, covers the slot's
        // cost; button states and the top panel are still refreshed when the purchase is refused.
        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[index], userdata.currentBallCostIndex[index]))
        {
            // The cost is subtracted with SUB, the result passed through CheckNum, and the new
            // gold index taken from MathfExpand.MathfSUBIndex, a static those calls leave behind,
            // so these three lines must stay together and in this order.
            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
            userdata.goldIndex = MathfExpand.MathfSUBIndex;

            // A ball whose unlockBall flag is still set is spawned on this purchase; an owned one
            // is levelled instead.
            if (userdata.unlockBall[index])
            {
                if (index == 0)
                {
                    return;
                }

                // 创建新的球对象
                BallBody ball = Instantiate(GameMain.instance._BallBody, Vector3.zero, Quaternion.identity);
                // The new body takes its speed, damage and cost from the BallBodyData table and is
                // stored in _CurrentBallList at its slot, one body per ball type.
                ball.transform.parent = GameMain.worldRoot._BallList.transform;
                ball._Sprite.sprite = GetBallImage(index);
                ball._BallID = index;
                ball._Force = GameResInfo.instance.BallBodyData[index].speed;
                ball._Damage = GameResInfo.instance.BallBodyData[index].damage;
                ball._DamageIndex = GameResInfo.instance.BallBodyData[index].damageindex;
                ball._Cost = GameResInfo.instance.BallBodyData[index].cost;
                ball._CostIndex = GameResInfo.instance.BallBodyData[index].costindex;

                ball.UpdateBallInfo();

                GameMain.worldRoot._CurrentBallList[index] = ball;

                // Copying the body's base values into userdata makes the card and later upgrades
                // start from the new ball's table stats.
                userdata.currentBallDamage[index] = ball._Damage;
                userdata.currentBallDamageIndex[index] = ball._DamageIndex;
                userdata.currentBallCost[index] = ball._Cost;
                userdata.currentBallCostIndex[index] = ball._CostIndex;

                // Clearing the flag marks the ball owned, and the card switches from unlock
                // styling to the level-up look with its level shown.
                userdata.unlockBall[index] = false;
                _BallItemList[index]._ItemButImage.sprite = _LevelUpImage;
                _BallItemList[index]._ItemButImage.color = m_YellowColor;
                _BallItemList[index]._ItemButText.color = Color.white;
                _BallItemList[index]._ItemLevelText.gameObject.SetActive(true);
                _BallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
                _BallItemList[index]._ItemDamageText.color = _BallItemList[index]._StartColor;
                _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
                _BallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
                // Buying the hinted second ball changes its hint text and closes the tips through
                // uiMain.CloseTips.
                if (index == 1 && userdata.currentBallLevel[index] == 1)
                {
                    _BallItemList[index]._FreeText.text = "Touch To\nUpgrade";
                    GameMain.uiMain.CloseTips();
                }
            }
            else
            {
                BallItemLevelUp(index);
            }
            // Saving happens only after a successful purchase.
            userdata.SaveAsync();
        }
        CheckBallItemButtonInfo();
        GameMain.uiMain.UpdateTopPanelInfo();
    }

    /// <summary>
    /// Lets GameMain.worldRoot.BallLevelUp apply the upgrade, then rewrites the card from whatever
    /// level, damage and cost values that call left in userdata. Slot 0's damage label carries the
    /// sixfold tap boost while tapXSixTime is positive; slot 1 keeps its hint mask only at level 1.
    /// </summary>
    public void BallItemLevelUp(int index)
    {
        GameMain.worldRoot.BallLevelUp(index);
        _BallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
        if (index == 0)
        {
            if(userdata.tapXSixTime > 0)
            {
                float damage = userdata.currentBallDamage[index] * 6;
                int damageindex = MathfExpand.GetIndex(damage, userdata.currentBallDamageIndex[index]);
                damage = MathfExpand.AsFloat(damage);
                _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(damage, damageindex);
            }
            else
            {
                _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
            }
            _BallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
        }
        else
        {
            _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
            _BallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
        }

        if (index == 1)
        {
            if (userdata.currentBallLevel[index] == 1)
            {
                _BallItemList[index]._FreeMask.SetActive(true);
                _BallItemList[index]._FreeText.text = "Touch To\nUpgrade";
            }
            else
            {
                _BallItemList[index]._FreeMask.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Restyles every ball card from current gold: an affordable card whose unlockBall is set shows
    /// the unlock sprite, an affordable owned one the level-up sprite, both yellow with white text;
    /// unaffordable cards are disabled and tinted m_ButtonDisColor, showing the lock sprite if
    /// unlockBall is set.
    /// </summary>
    public void CheckBallItemButtonInfo()
    {
        for (int index = 0; index < _BallItemList.Count; index++)
        {
            if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[index], userdata.currentBallCostIndex[index]))
            {
                if (_BallItemList[index]._ItemButton.interactable == false)
                {
                    _BallItemList[index]._ItemButton.interactable = true;
                }
                if (userdata.unlockBall[index])
                {
                    _BallItemList[index]._ItemButImage.sprite = _UnLockImage;
                }
                else
                {
                    _BallItemList[index]._ItemButImage.sprite = _LevelUpImage;
                }
                _BallItemList[index]._ItemButImage.color = m_YellowColor;
                _BallItemList[index]._ItemButText.color = Color.white;
            }
            else
            {
                if (_BallItemList[index]._ItemButton.interactable == true)
                {
                    _BallItemList[index]._ItemButton.interactable = false;
                }
                if (userdata.unlockBall[index])
                {
                    _BallItemList[index]._ItemButImage.sprite = _LockImage;
                    _BallItemList[index]._ItemButImage.color = m_ButtonDisColor;
                    _BallItemList[index]._ItemButText.color = m_ButtonDisColor;
                }
                else
                {
                    _BallItemList[index]._ItemButImage.sprite = _LevelUpImage;
                    _BallItemList[index]._ItemButImage.color = m_ButtonDisColor;
                    _BallItemList[index]._ItemButText.color = m_ButtonDisColor;
                }
            }
        }
    }

    public void AddPrestigeItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        item._ItemButton.onClick.AddListener(() => {
            PrestigeItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        });
    }
    /// <summary>
    /// Two independent actions: a card whose unlockBigBall is set and whose needlevel the player
    /// has reached opens the prestige tips panel for that slot, while a card with the flag cleared
    /// is levelled up if gold covers its cost. The conditions need opposite flag values, so one
    /// click does at most one; refresh and save run on every click.
    /// </summary>
    public void PrestigeItemButtonOnClick(int index)
    {
        if (userdata.level >= GameResInfo.instance.BigBallBodyData[index].needlevel && userdata.unlockBigBall[index])
        {
            GameMain.uiMain._PerstigeTipsPanel.m_Index = index;
            GameMain.uiMain.SwitchPerstigeTipsPanel(true);
        }
        if (!userdata.unlockBigBall[index] && MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]))
        {
            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]);
            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
            userdata.goldIndex = MathfExpand.MathfSUBIndex;
            // 这个球已近解锁了
            PrestigeItemLevelUp(index);
        }
        CheckBigBallItemButtonInfo();
        GameMain.uiMain.UpdateTopPanelInfo();
        userdata.SaveAsync();
    }

    /// <summary>
    /// Restyles one big-ball card in the unlocked look: level-up sprite, yellow or disabled tint by
    /// affordability, visible level text, current damage and cost. It leaves interactable
    /// untouched.
    /// </summary>
    public void UpdatePrestigeItemComponent(int index)
    {
        _BigBallItemList[index]._ItemButImage.sprite = _LevelUpImage;
        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex,userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]))
        {
            _BigBallItemList[index]._ItemButImage.color = m_YellowColor;
            _BigBallItemList[index]._ItemButText.color = Color.white;
        }
        else
        {
            _BigBallItemList[index]._ItemButImage.color = m_ButtonDisColor;
            _BigBallItemList[index]._ItemButText.color = m_ButtonDisColor;
        }
        _BigBallItemList[index]._ItemLevelText.gameObject.SetActive(true);
        _BigBallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[index];
        _BigBallItemList[index]._ItemDamageText.color = _BigBallItemList[index]._StartColor;
        _BigBallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallDamage[index], userdata.currentBigBallDamageIndex[index]);
        _BigBallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]);
    }

    /// <summary>
    /// Applies the upgrade through GameMain.worldRoot.BigBallLevelUp, then rereads the level,
    /// damage and cost that call left in userdata.
    /// </summary>
    public void PrestigeItemLevelUp(int index)
    {
        GameMain.worldRoot.BigBallLevelUp(index);
        _BigBallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[index];
        _BigBallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallDamage[index], userdata.currentBigBallDamageIndex[index]);
        _BigBallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]);
    }

    /// <summary>
    /// Three states per big-ball card: cards with unlockBigBall cleared are enabled and yellow when
    /// gold covers the cost; flagged cards whose needlevel is reached show the unlock sprite and
    /// are enabled so the prestige panel can open; all others are disabled with the lock sprite.
    /// </summary>
    public void CheckBigBallItemButtonInfo()
    {
        for (int index = 0; index < _BigBallItemList.Count; index++)
        {
            if (!userdata.unlockBigBall[index])
            {
                // 这个球已近解锁了
                _BigBallItemList[index]._ItemButImage.sprite = _LevelUpImage;
                // The arguments are in the reverse order from the affordability checks elsewhere,
                // so a true result here disables the button.
                if (MathfExpand.Compare(userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index],userdata.gold,userdata.goldIndex))
                {// 需要的金币大于现在的金币了
                    _BigBallItemList[index]._ItemButton.interactable = false;
                    _BigBallItemList[index]._ItemButImage.color = m_ButtonDisColor;
                    _BigBallItemList[index]._ItemButText.color = m_ButtonDisColor;
                }
                else
                {
                    _BigBallItemList[index]._ItemButton.interactable = true;
                    _BigBallItemList[index]._ItemButImage.color = m_YellowColor;
                    _BigBallItemList[index]._ItemButText.color = Color.white;
                }
            }
            else if (userdata.unlockBigBall[index] && userdata.level > GameResInfo.instance.BigBallBodyData[index].needlevel - 1)
            {
                _BigBallItemList[index]._ItemButton.interactable = true;
                _BigBallItemList[index]._ItemButImage.sprite = _UnLockImage;
                _BigBallItemList[index]._ItemButImage.color = m_YellowColor;
                _BigBallItemList[index]._ItemButText.color = Color.white;
            }
            else
            {
                _BigBallItemList[index]._ItemButton.interactable = false;
                _BigBallItemList[index]._ItemButImage.sprite = _LockImage;
                _BigBallItemList[index]._ItemButImage.color = m_ButtonDisColor;
                _BigBallItemList[index]._ItemButText.color = m_ButtonDisColor;
            }
        }
    }

    public void AddShopItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        item._ItemButton.onClick.AddListener(() => {
            ShopItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        });
    }
    /// <summary>
    /// Shop slots fall into the three header sections: 0–6 are real-money purchases, 7–10 spend
    /// gameGold to add to currentMultiple, and 11 onward spend gameGold on an amount passed to the
    /// collect mask.
    /// </summary>
    public void ShopItemButtonOnClick(int index)
    {
        // 首先判断金币够不够
        // 够了就可以用了
        if (index <= 6)
        {
            // Purchase ids start at 1 here because the settings row 0 uses id 0. Only a callback
            // type of 1 credits the slot's multiple to gameGold, and the callback refreshes the
            // display itself.
            GameController.instance.m_Purchaser.DoIapPurchase(index + 1, type => {
                if (type == 1)
                {
                    userdata.gameGold += GameResInfo.instance.ShopInfo[index].multiple;
                    GameMain.uiMain.UpdateGameGold();
                }
            });
        }

        if (index > 6 && index <= 10 && userdata.gameGold >= GameResInfo.instance.ShopInfo[index].price)
        {
            userdata.gameGold -= GameResInfo.instance.ShopInfo[index].price;
            userdata.currentMultiple += GameResInfo.instance.ShopInfo[index].multiple;
        }
        // Requires some ball damage before charging. The amount is twice StatisticsBallDamage
        // times the slot's multiple, e.g. damage 50 and multiple 3 give 300, before AsForFloat
        // rescales it against totalDamageIndex; the index left in MathfForIndex is written back
        // and handed to the collect mask with the amount. m_ShopIndex counts from slot 11, so slot
        // 13 passes 2.
        if (index > 10 && userdata.gameGold >= GameResInfo.instance.ShopInfo[index].price && GameMain.worldRoot.StatisticsBallDamage() > 0)
        {
            userdata.gameGold -= GameResInfo.instance.ShopInfo[index].price;
            GameMain.uiMain._CollectMask.m_ShopIndex = index - 11;
            float shopGold = GameMain.worldRoot.StatisticsBallDamage() * 2 * GameResInfo.instance.ShopInfo[index].multiple;
            shopGold = MathfExpand.AsForFloat(shopGold, GameMain.worldRoot.totalDamageIndex);
            GameMain.worldRoot.totalDamageIndex = MathfExpand.MathfForIndex;
            GameMain.uiMain._CollectMask.m_ShopGold = shopGold;
            GameMain.uiMain._CollectMask.m_ShopGoldIndex = GameMain.worldRoot.totalDamageIndex;
            GameMain.uiMain.SwitchCollectMask(true, true);
        }
        // Saves and refreshes the gameGold display after every shop click, including refused ones.
        userdata.SaveAsync();
        GameMain.uiMain.UpdateGameGold();
    }

    public void AddSettingItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        item._ItemButton.onClick.AddListener(() => {
            SettingItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        });
    }
    /// <summary>
    /// Row 0 starts purchase id 0 and sets removeADS on success; row 1 passes 7 to ShowADS and logs
    /// an event; row 3 toggles sound, saves and restyles its own row; row 4 activates
    /// uiMain.EUAgreement. Row 2 has its button hidden and works through the dropdown.
    /// </summary>
    public void SettingItemButtonOnClick(int index)
    {
        if (index == 0)
        {
            GameController.instance.m_Purchaser.DoIapPurchase(0, type => {
                if (type == 1)
                {
                    userdata.removeADS = true;
                    userdata.SaveAsync();
                }
            });
        }
        else if (index == 1)
        {
            UnityADSClass.ShowADS(7);
            string EventName = "click_free_diamond";
            GameAnalytics.NewDesignEvent(EventName, UserData.instance.level);
        }
        else if (index == 3)
        {
            userdata.audio = !userdata.audio;
            userdata.SaveAsync();
            _SettingList[index]._ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
            _SettingList[index]._ItemImage.sprite = GetAudioImage(userdata.audio);
        }
        else if (index == 4)
        {
            GameMain.uiMain.EUAgreement.SetActive(true);
        }
    }

    /// <summary>
    /// Restores the row to its available look using the sprite and position InitItem captured on
    /// uiMain; it indexes _SettingList, so it must be called on the settings panel (_ID 4) after
    /// InitItem.
    /// </summary>
    public void FreeDiamondOpen(int index = 1)
    {
        _SettingList[index]._ItemButton.interactable = true;
        _SettingList[index]._ItemButImage.color = Color.white;
        _SettingList[index]._ItemButImage.sprite = GameMain.uiMain.m_FreeDStartImage;
        _SettingList[index]._ItemButImage.rectTransform.anchoredPosition = GameMain.uiMain.m_FreeDStartPos;
        _SettingList[index]._ItemButImage.rectTransform.sizeDelta = new Vector2(80, 100);
        _SettingList[index]._ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount + "  ";
    }

    /// <summary>
    /// Greys out the row and shows the refresh time. The position is reset to the captured start
    /// before m_FreeDOffset is added, so repeated calls don't pile up the offset.
    /// </summary>
    public void FreeDiamondClose(int index = 1)
    {
        _SettingList[index]._ItemButton.interactable = false;
        _SettingList[index]._ItemButImage.color = Color.gray;
        _SettingList[index]._ItemButImage.sprite = GameMain.uiMain.m_FreerChangeImage;
        _SettingList[index]._ItemButImage.rectTransform.anchoredPosition = GameMain.uiMain.m_FreeDStartPos;
        _SettingList[index]._ItemButImage.rectTransform.anchoredPosition += GameMain.uiMain.m_FreeDOffset;
        _SettingList[index]._ItemButImage.rectTransform.sizeDelta = new Vector2(80, 80);
        _SettingList[index]._ItemButText.text = GameMain.instance.FloatInHMS(userdata.freeRefreshTime) + " ";
    }
    /// <summary>
    /// Stores the chosen option as the language and casts it to GameLanguage, so the dropdown
    /// options must follow that enum's order and the LanguageImage_ sprite numbering;
    /// uiMain.UpdateGameLanguage then relabels the UI.
    /// </summary>
    private void SettingDropdownValueChanged(Dropdown change)
    {
        //选中项变化时调用想要实现的方法
        userdata.currentGameLanguage = change.value;
        userdata.SaveAsync();
        GameMain.instance._CurrentGameLanguage = (GameLanguage)change.value;
        _SettingList[2]._ItemImage.sprite = GetSettingLanguageImage(change.value);
        GameMain.uiMain.UpdateGameLanguage();
    }

    /// <summary>
    /// Relabels existing cards after a language change without rebuilding them; the attribute also
    /// exposes it in the inspector's context menu.
    /// </summary>
    [ContextMenu("ChangeLanguage")]
    public void UpdateGameLanguage()
    {
        for (int index = 0; index < ReturnItemCount(); index++)
        {
            if (ReturnID() == 0)
            {
                _GainItemList[index]._ItemNameText.text = GameMain.instance.GetGainName(index);
                _GainItemList[index]._ItemImage.sprite = GetGainImage(index);
                _GainItemList[index]._ItemButText.text = GameMain.instance.GetGainItemBuffTime(index) > 0 ? GameMain.instance.GetGainItemButText() : GameMain.instance.GetGainItemButTextN();
                _GainItemList[index]._ItemDamageText.text = GameMain.instance.GetGainItemTimeText() + GameResInfo.instance.GainInfo[index].buttext;
            }
            else if (ReturnID() == 1)
            {
                if (_ID == 1)
                {
                    _BallItemList[index]._ItemNameText.text = GameMain.instance.GetBallName(index);
                }
                else
                {
                    _BigBallItemList[index]._ItemNameText.text = GameMain.instance.GetBallName(index, true);
                }
            }
            else if (ReturnID() == 2)
            {
                if (_ID == 3)
                {
                    // Headers are re-titled by list position, which matches the order InitItem
                    // created them in.
                    for (int f = 0; f < _PartitionItemList.Count; f++)
                    {
                        _PartitionItemList[f].m_PartitionText.text = GetPartitionText(f);
                    }
                }
                // Only the settings panel relabels its rows; the free-use row picks count or
                // refresh time the same way InitItem does.
                if (_ID == 4)
                {
                    _SettingList[index]._ItemNameText.text = GameMain.instance.GetSettingTitleText(index);
                    _SettingList[index]._ItemImage.sprite = GetSettingImage(index);
                    if (index == 1)
                    {
                        if (userdata.currentfreeCount > 0)
                        {
                            _SettingList[index]._ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount + "  ";
                        }
                        else
                        {
                            _SettingList[index]._ItemButText.text = GameMain.instance.FloatInHMS(userdata.freeRefreshTime) + " ";
                        }

                    }
                    else if (index == 2)
                    {
                        _SettingList[index]._ItemImage.sprite = GetSettingLanguageImage(userdata.currentGameLanguage);
                    }
                    else if (index == 3)
                    {
                        _SettingList[index]._ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
                    }
                    else if (index == 4)
                    {
                        _SettingList[index]._ItemButText.text = GameMain.instance.GetGameLanguageText("Check");
                    }
                }
            }
        }

    }

    /// <summary>
    /// Groups panel ids into the prefab families InitItem branches on: 0 gain, 1 and 2 balls, 3 and
    /// 4 shop and settings; any other id returns -1 and matches no branch.
    /// </summary>
    int ReturnID()
    {
        if (_ID == 0) return 0;
        if (_ID == 1 || _ID == 2) return 1;
        if (_ID == 3 || _ID == 4) return 2;
        return -1;
    }

    /// <summary>
    /// Returns the fixed slot count for this panel and stores it in _ItemCount for the offset step;
    /// an unknown _ID leaves _ItemCount as it was, 0 unless set earlier. The per-slot userdata
    /// arrays and GameResInfo tables must have at least this many entries.
    /// </summary>
    int ReturnItemCount()
    {
        switch (_ID)
        {
            case 0:_ItemCount = 3; break;
            case 1: _ItemCount = 26;break;
            case 2: _ItemCount = 5; break;
            case 3: _ItemCount = 15; break;
            case 4: _ItemCount = 5; break;
        }
        return _ItemCount;
    }

    // 用于在游戏刚开始，如果之前有终了的话 检查等级是否满足开启范围
    public void CheckPrestigeItemInfo()
    {
        // Only enables cards that qualify and never disables others, so it relies on InitItem
        // having applied the locked look first.
        for(int index = 0; index < _BigBallItemList.Count; index++)
        {
            if (userdata.unlockBigBall[index] && userdata.level > GameResInfo.instance.BigBallBodyData[index].needlevel - 1)
            {
                _BigBallItemList[index]._ItemButImage.sprite = _UnLockImage;
                _BigBallItemList[index]._ItemButImage.color = m_YellowColor;
                _BigBallItemList[index]._ItemButText.color = Color.white;
                _BigBallItemList[index]._ItemButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// Resets saved progress first so the world reset and both refreshes read the new values. The
    /// refreshes reach the ball and big-ball panels through _BottomPanels, so this works when
    /// called on any panel.
    /// </summary>
    public void CreateNewGame()
    {
        userdata.CreateNewGame();
        GameMain.worldRoot.CreateNewGame();
        GameMain.uiMain.UpdateTopPanelInfo();
        GameMain.uiMain._BottomPanels[1].UpdateBallItemInfo();
        GameMain.uiMain._BottomPanels[2].CheckBigBallItemButtonInfo();
    }

    /// <summary>
    /// Restyles buttons with CheckBallItemButtonInfo, then rewrites each ball card's level, damage
    /// and cost. The second ball's hint is shown again with "Tap Here", the text InitItem uses
    /// while unlockBall is still set.
    /// </summary>
    void UpdateBallItemInfo()
    {
        // 沿用以前的
        CheckBallItemButtonInfo();
        for (int index = 0; index < _BallItemList.Count; index++)
        {
            _BallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
            _BallItemList[index]._ItemDamageText.color = _BallItemList[index]._StartColor;
            _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
            _BallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
            if(index == 1)
            {
                _BallItemList[index]._FreeMask.SetActive(true);
                _BallItemList[index]._FreeText.text = "Tap Here";
            }
        }
    }
}
