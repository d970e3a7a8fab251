/*
 * Runs the rating prompt, where five star buttons fill up to the one pressed. A five-star choice
 * reveals the confirm and later buttons and the star and diamond icons, and any lower choice
 * closes the panel two seconds later. Awake wires the three buttons and stores starting positions,
 * Start wires each star with its index, and OnEnable resets texts, stars, buttons and the finger.
 * Confirming opens a store page, marks the rating as done, grants 20 gameGold and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic;

public class UIEvaluatePanel : MonoBehaviour
{
    public Text m_AssetText;
    public Text m_ContentText;

    public Image m_Text_StarsImage;
    public Image m_Text_DiamondImage;
    public Button m_CloseBut;

    public Button m_NextTimeBut;
    public Text m_NextTimeBut_Text;

    public Button m_ContinueBut;
    public Text m_ContinueBut_Text;

    public UIEvaluateStarsButton[] m_StarsArray;

    public RectTransform m_Finger;
    private UIEvaluateStarsButton m_LastStars;
    /// <summary>
    /// Captured in Awake so that each OnEnable can put the finger back after a five-star choice
    /// moved it.
    /// </summary>
    private Vector2 m_FingerStartPos;

    /// <summary>
    /// Pending two-second close after a low rating, advanced by Update and cleared by another star
    /// press or when it fires.
    /// </summary>
    private TimedAction m_DelayClose;

    /// <summary>
    /// Base positions captured once. ImageOffSet adds offsets to these, not to the current
    /// positions, so repeated enables do not drift.
    /// </summary>
    private Vector2 m_Text_StarsImagePos;
    private Vector2 m_Text_DiamondImagePos;

    /// <summary>
    /// Star presses count only while this is true, and a five-star choice locks the stars until the
    /// next OnEnable.
    /// </summary>
    private bool m_ButControl;


    // Use this for initialization
    void Awake ()
    {
        m_NextTimeBut.onClick.AddListener(() => {
            string str = "evaluate_cancel : Level-" + UserData.instance.level;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(str, Time.time);
            gameObject.SetActive(false);
        });

        m_ContinueBut.onClick.AddListener(() => {
            string str = "evaluate_confirm : Level-" + UserData.instance.level;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(str, Time.time);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.elreno.gpidlegame");
            UserData.instance.InGetEvaluat = true;
            UserData.instance.gameGold += 20;
            UserData.instance.SaveAsync();
            GameMain.uiMain.UpdateGameGold();
            gameObject.SetActive(false);
        });

        m_CloseBut.onClick.AddListener(() =>
        {
            string str = "evaluate_cancel : Level-" + UserData.instance.level;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(str, Time.time);
            gameObject.SetActive(false);
        });

        // Requires at least one star in the array, or the index is out of range.
        m_LastStars = m_StarsArray[m_StarsArray.Length - 1];

        m_FingerStartPos = m_Finger.transform.position;


        m_Text_StarsImagePos = m_Text_StarsImage.rectTransform.anchoredPosition;
        m_Text_DiamondImagePos = m_Text_DiamondImage.rectTransform.anchoredPosition;
    }
	
	void Start ()
	{
        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            // Wiring through a helper gives each lambda its own index, whereas capturing the for
            // variable i directly would leave every listener with its final value.
            AddStarsButtonOnClick(m_StarsArray[i],i);
        }
	}

    void OnEnable()
    {
        ReStartStarsButton();
        SetImageOffSet();
    }
	
	// Update is called once per frame
	void Update ()
	{
	    if (m_DelayClose != null)
	    {
	        m_DelayClose.Update();
        }
	}

    void ReStartStarsButton()
    {
        m_ButControl = true;
        m_AssetText.text = GameMain.instance.GetGameLanguageText("Evaluate");
        m_ContentText.text = GameMain.instance.GetGameLanguageText("EvaluationTextN");
        m_NextTimeBut_Text.text = GameMain.instance.GetGameLanguageText("NextTime");
        m_ContinueBut_Text.text = GameMain.instance.GetGameLanguageText("Google");

        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
        }

        m_NextTimeBut.gameObject.SetActive(false);
        m_ContinueBut.gameObject.SetActive(false);
        m_Finger.transform.position = m_FingerStartPos;
    }

    void AddStarsButtonOnClick(UIEvaluateStarsButton item,int index)
    {
        item.m_StarsButton.onClick.AddListener(()=> { StarsButtonOnClick(index); });
    }

    void StarsButtonOnClick(int index)
    {
        if (!m_ButControl)
            return;

        m_DelayClose = null;

        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            // Fills stars 0 through index, so pressing index 2 shows masks 0, 1 and 2 and hides 3
            // and 4.
            if (i < index+1)
            {
                if (!m_StarsArray[i].m_StarsMask.gameObject.activeSelf)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_StarsArray[i].m_StarsMask.gameObject.activeSelf)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
                }
            }

        }

        // Only the fifth star leads to the confirm step, and the stars then stay locked.
        if (index == 4)
        {
            m_NextTimeBut.gameObject.SetActive(true);
            m_ContinueBut.gameObject.SetActive(true);
            m_ContentText.text = GameMain.instance.GetGameLanguageText("EvaluationText");
            OpenImage();
            m_ButControl = false;
            m_Finger.anchoredPosition = new Vector2(-50, 50);
        }
        else
        {
            // A new star press clears this action first, so the two-second delay restarts from the
            // latest press.
            m_DelayClose = new TimedAction(() =>
            {
                gameObject.SetActive(false);
                m_DelayClose = null;
            }, 2f, 0f);
        }

        string str = "evaluate_clickstar : Level-" + UserData.instance.level + " : Stars-" + (index + 1);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(str, Time.time);
    }

    void SetImageOffSet()
    {
        // The Chinese layout shifts the star icon 5 units right, and other languages shift the
        // diamond icon 60 right. Both icons then stay hidden until a five-star choice.
        if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
        {
            ImageOffSet(5, 0, 0, 0);
        }
        else
        {
            ImageOffSet(0, 0, 60, 0);
        }
        CloseImage();
    }

    void ImageOffSet(float SoffsetX = 0, float SoffsetY = 0, float DoffsetX = 0,float DoffSetY = 0)
    {
        Vector2 offset_Stars = m_Text_StarsImagePos;
        Vector2 offset_Diamond = m_Text_DiamondImagePos;

        offset_Stars = new Vector2(offset_Stars.x + SoffsetX, offset_Stars.y + SoffsetY);
        offset_Diamond = new Vector2(offset_Diamond.x + DoffsetX, offset_Diamond.y + DoffSetY);

        m_Text_StarsImage.rectTransform.anchoredPosition = offset_Stars;
        m_Text_DiamondImage.rectTransform.anchoredPosition = offset_Diamond;
    }

    void OpenImage()
    {
        m_Text_StarsImage.gameObject.SetActive(true);
        m_Text_DiamondImage.gameObject.SetActive(true);
    }

    void CloseImage()
    {
        m_Text_StarsImage.gameObject.SetActive(false);
        m_Text_DiamondImage.gameObject.SetActive(false);
    }
}
