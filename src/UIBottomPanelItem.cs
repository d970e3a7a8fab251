/*
 * Handles one row of a bottom store panel, where holding the button buys the row's ball or big
 * ball with gold and releasing it eases the button back to normal size. Pointer-down and
 * pointer-up events both call SetTimerTarget, which restarts one shared timer and sets the
 * down-effect flag. Update then either lerps the button scale toward one or, when the hold
 * countdown finishes, spends gold, saves, and asks the owning panel and the top bar to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GameBasic;

public class UIBottomPanelItem : MonoBehaviour
{
    /// <summary>
    /// Selects the row's behaviour: 1 buys a ball, 2 buys a big ball, and 4 with the RemoveADS item
    /// scales the dropdown instead of the button. It also indexes GameMain.uiMain._BottomPanels.
    /// </summary>
    public int _TypeID;
    /// <summary>
    /// Index into the per-item unlock and cost lists in UserData and into GainInfo, and compared
    /// against the store-kind enums.
    /// </summary>
    public int _ItemID;
    public RectTransform _Rect;
    public Image _BackBackGround;
    public Text _ItemNameText;
    public Text _ItemLevelText;
    public Image _ItemImage;
    public Text _ItemDamageText;
    public Button _ItemButton;
    public Image _ItemButImage;
    public Text _ItemButText;
    public Color _StartColor;
    public Dropdown _DropDown;
    [Header("Free Masl")]
    public GameObject _FreeMask;
    public Text _FreeText;
    private UserData userdata = UserData.instance;
    /// <summary>
    /// Shared by the hold countdown and the release animation, so each SetTimerTarget call replaces
    /// whatever was running.
    /// </summary>
    private TimeCounter m_Timer = new TimeCounter();
    /// <summary>
    /// True while the timer runs the release animation, and it decides which branch runs when the
    /// timer reaches its target.
    /// </summary>
    private bool m_IsDownEffect;
    private bool m_Playing;
    // Update is called once per frame
    void Update()
    {
        // The timer advances only while a target is set and not yet reached, and Completion then
        // drives the lerp.
        if (m_Timer.HasTarget() && !m_Timer.ReachTarget())
        {
            m_Timer.Update();
            if (m_IsDownEffect)
            {
                if (_TypeID == 4 && _ItemID == (int)GameResInfo.GainStoreKind.RemoveADS)
                {
                    _DropDown.transform.localScale = Vector3.Lerp(_ItemButton.transform.localScale, Vector3.one, m_Timer.Completion);
                }
                else
                {
                    // Lerping from the current scale makes the ease speed up as Completion grows,
                    // and at Completion 1 the scale is exactly one.
                    _ItemButton.transform.localScale = Vector3.Lerp(_ItemButton.transform.localScale, Vector3.one, m_Timer.Completion);
                }
            }
        }

        // A press that stays down for the full 0.5 s buys once and clears the target; a release
        // restarts the timer in down-effect mode, so the purchase branch is skipped.
        if (m_Timer.HasTarget() && m_Timer.ReachTarget())
        {
            if (!m_IsDownEffect)
            {
                if (_TypeID == 1)//买普通球  小球
                {
                    // Only a locked ball can be bought, so holding on an unlocked one passes with
                    // no effect.
                    if (!userdata.unlockBall[_ItemID])
                    {
                        // Gold and cost are each held as a value plus an index, and spending goes
                        // ahead only when Compare returns true for the pair.
                        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID], userdata.currentBallCostIndex[_ItemID]))
                        {
                            // SUB returns only the value, and the new index is read from
                            // MathfExpand.MathfSUBIndex afterward, so these lines must stay
                            // together and in this order.
                            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID], userdata.currentBallCostIndex[_ItemID]);
                            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
                            userdata.goldIndex = MathfExpand.MathfSUBIndex;
                            // Saves first, then lets the owning panel level the item and refresh
                            // its row buttons before the top bar shows the new gold.
                            userdata.SaveAsync();
                            GameMain.uiMain._BottomPanels[_TypeID].BallItemLevelUp(_ItemID);
                            GameMain.uiMain._BottomPanels[_TypeID].CheckBallItemButtonInfo();
                            GameMain.uiMain.UpdateTopPanelInfo();
                            GameMain.instance.PlayButtonAudio();
                        }
                    }
                }
                else if (_TypeID == 2)//买大球
                {
                    if (!userdata.unlockBigBall[_ItemID])
                    {
                        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID], userdata.currentBigBallCostIndex[_ItemID]))
                        {
                            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID], userdata.currentBigBallCostIndex[_ItemID]);
                            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
                            userdata.goldIndex = MathfExpand.MathfSUBIndex;
                            userdata.SaveAsync();
                            GameMain.uiMain._BottomPanels[_TypeID].PrestigeItemLevelUp(_ItemID);
                            GameMain.uiMain._BottomPanels[_TypeID].CheckBigBallItemButtonInfo();
                            GameMain.uiMain.UpdateTopPanelInfo();
                            GameMain.instance.PlayButtonAudio();
                        }
                    }
                }
                // Reached for any type, bought or not, so a full hold always ends the countdown.
                SetTimerTarget(0f);
            }
            else
            {
                m_IsDownEffect = false;
                SetTimerTarget(0f);
            }
        }
    }

    /// <summary>
    /// Builds the label from the remaining buff time in hours, minutes and seconds. When that time
    /// is zero or below, it shows the item's GainInfo button text and the alternate button label
    /// instead.
    /// </summary>
    public void UpdateGainText()
    {
        _ItemDamageText.text = GameMain.instance.GetGainItemTimeText() + GameMain.instance.FloatInHMS(GameMain.instance.GetGainItemBuffTime(_ItemID));
        _ItemButText.text = GameMain.instance.GetGainItemButText();

        if (GameMain.instance.GetGainItemBuffTime(_ItemID) <= 0)
        {
            _ItemDamageText.text = GameMain.instance.GetGainItemTimeText() + GameResInfo.instance.GainInfo[_ItemID].buttext;

            _ItemButText.text = GameMain.instance.GetGainItemButTextN();
        }
    }

    /// <summary>
    /// Maps the three buff store kinds to their remaining-time fields in UserData, and any other
    /// item id gives 0.
    /// </summary>
    float GetBuffTime()
    {
        if (_ItemID == (int)GameResInfo.BuffStoreKind.Tapx6)
            return userdata.tapXSixTime;
        if (_ItemID == (int)GameResInfo.BuffStoreKind.SpeedDouble)
            return userdata.speedDoubleTime;
        if (_ItemID == (int)GameResInfo.BuffStoreKind.RevenueDouble)
            return userdata.revenueDoubleTime;
        return 0;
    }

    /// <summary>
    /// Restarts the shared timer with a new target, and downeffect picks whether reaching it ends
    /// an animation or triggers a purchase.
    /// </summary>
    public void SetTimerTarget(float target, bool downeffect = false)
    {
        m_Timer.SetTarget(target);
        m_Timer.Start();
        m_IsDownEffect = downeffect;
    }

    /// <summary>
    /// Starts the half-second hold countdown and enlarges the button to 1.1 as press feedback, but
    /// only when the button is interactable.
    /// </summary>
    public void EventTirggerPointDown()
    {
        SetTimerTarget(0.5f);

        if (_ItemButton.interactable)
        {
            _ItemButton.transform.localScale = Vector3.one * 1.1f;
        }
    }

    /// <summary>
    /// Restarts the same timer as a release animation, which replaces a pending hold countdown so
    /// no purchase follows.
    /// </summary>
    public void EventTirggerPointUp()
    {
        SetTimerTarget(0.5f, true);
    }
}
