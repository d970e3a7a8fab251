/*
 * Asks the player to confirm a prestige: Continue runs Perstige and closes the panel, while Cancel
 * only closes it. The texts are refreshed on every enable, so a language change shows the next
 * time the panel opens. Perstige resets the game through the prestige panel and replaces big ball
 * slot m_Index with a fresh ball built from GameResInfo. It also mirrors the new ball into
 * UserData and saves.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIPerstigeTipsPanel : MonoBehaviour
{
    [Header("Component")]
    public Text m_TitleText;
    public Text m_CenterText;
    public Button m_ContinueButton;
    public Text m_ContinueButText;
    public Button m_CancelButton;
    public Text m_CancelButText;
    [Header("External")]
    public int m_Index = 0;
    [Header("Using Class")]
    UserData userdata;
    UIMain uimain;
    // Use this for initialization
    void Start() {
        userdata = UserData.instance;
        uimain = GameMain.uiMain;
        UpdateTextLanguage();
        m_ContinueButton.onClick.AddListener(() => { Perstige(); gameObject.SetActive(false); });
        m_CancelButton.onClick.AddListener(() => { gameObject.SetActive(false); });
    }

    void OnEnable()
    {
        // Runs on every reopening, so the texts follow the current language.
        UpdateTextLanguage();
    }
    public void UpdateTextLanguage()
    {
        m_TitleText.text = GameMain.instance.GetGameLanguageText("Warning");
        m_CenterText.text = GameMain.instance.GetGameLanguageText("PerstigeTipsText");
        m_ContinueButText.text = GameMain.instance.GetGameLanguageText("Buy");
        m_CancelButText.text = GameMain.instance.GetGameLanguageText("Cancel");
    }

    void Perstige()
    {
        // Calls CreateNewGame first, then swaps in a new ball whose damage and cost come from the
        // base data row. Those values are copied into the saved arrays, the slot's unlock flag is
        // cleared, and the prestige panel's item for that slot is redrawn before saving.
        uimain._BottomPanels[2].CreateNewGame();
        BigBallBody newball = Instantiate(GameMain.instance._BigBallBody, Vector3.zero, Quaternion.identity);
        newball.transform.parent = GameMain.worldRoot._BigBallList.transform;
        newball._Sprite.sprite = Resources.Load<Sprite>("Textures/BigBallImage/BigBall_" + m_Index);
        newball._BallID = m_Index;
        newball._Damage = GameResInfo.instance.BigBallBodyData[m_Index].damage;
        newball._DamageIndex = GameResInfo.instance.BigBallBodyData[m_Index].damageindex;
        newball._Cost = GameResInfo.instance.BigBallBodyData[m_Index].cost;
        newball._CostIndex = GameResInfo.instance.BigBallBodyData[m_Index].costindex;
        GameMain.worldRoot._CurrentBigBallList[m_Index] = newball;
        userdata.currentBigBallDamage[m_Index] = newball._Damage;
        userdata.currentBigBallDamageIndex[m_Index] = newball._DamageIndex;
        userdata.currentBigBallCost[m_Index] = newball._Cost;
        userdata.currentBigBallCostIndex[m_Index] = newball._CostIndex;
        userdata.unlockBigBall[m_Index] = false;

        uimain._BottomPanels[2].UpdatePrestigeItemComponent(m_Index);
        userdata.SaveAsync();
    }
}
