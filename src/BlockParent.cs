/*
 * Holds a block's HP as a mantissa plus a thousands index and drives its scale animation and its
 * cooldown from Update. m_Time runs either a 0.3 s grow-in from zero while m_IsBirth is set, or a
 * hit pulse from 90% size. HitDelay is the splash cooldown that BlockBody starts. ReSetAtb,
 * SwitchSquaer and ReSetStartHP reload HP from UserData, and Awake pushes the two colours into the
 * shared ColorHSV before any hue is computed.
 */
using UnityEngine;

public class BlockParent : MonoBehaviour {

    // 子类物体
    public BlockParent m_BlockBody;

    // 动画曲线
    public AnimationCurve m_DmageCurve;
    /// <summary>
    /// Splash cooldown: BlockBody.TirggerCastAge sets a 0.2 s target, and Update sets it back to 0
    /// once it is reached.
    /// </summary>
    public GameBasic.TimeCounter HitDelay = new GameBasic.TimeCounter();
    // 计时器
    private GameBasic.TimeCounter m_Time = new GameBasic.TimeCounter();

    /// <summary>
    /// Both colours are copied into ColorHSV in Awake; because ColorHSV is static, the last block
    /// to wake sets the hues for every block.
    /// </summary>
    public Color m_StartColor = Color.red;
    public Color m_EndColor = Color.green;

    public Color m_FontStartColor; // 血量的初始颜色
    public Color m_TipsColor;
    public SpriteRenderer m_SpriteRenderer;
    public CircleCollider2D m_CCollider;
    // 显示血显示 
    public TextMesh _HPText;
    // 方块起始血量
    public float _StartHP;
    public int _StartHPIndex;
    // 方块当前血量
    public float _CurrentHP;
    public int _CurrentHPIndex;
    // 是否已经死亡
    public bool _IsDie;
    public ParticleSystem _SquareBoomEffect;

    // 方块初始尺寸
    public Vector3 startSize;

    // 缩放是否播放动画
    public bool m_IsPlay = false;
    public bool m_IsBirth = false; // True播放数字变小 False反之
    public bool m_IsTipsSquaer = false;

    
	[Header("ClickHitEffect")]
	public bool m_IsClickHit = false;
    public ParticleSystem m_ClickHitEffect;
    public ParticleSystem m_ClickHitEffectHOT;

    void Awake()
    {
        if (m_CCollider == null)
        {
            // Falls back to the collider on m_BlockBody when none is assigned, so m_BlockBody must
            // be set in that case.
            m_CCollider = m_BlockBody.transform.GetComponent<CircleCollider2D>();
        }

        SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;

        // The HP set in the inspector becomes the start HP, but the current index is then replaced
        // from UserData; ReSetStartHP later replaces all four values.
        _StartHP = _CurrentHP;
        _StartHPIndex = _CurrentHPIndex;
        _CurrentHPIndex = UserData.instance.currentSquareHPIndex;

        // Captured before any animation changes the scale; every animation lerps toward this size.
        startSize = m_SpriteRenderer.transform.localScale; 
        ColorHSV.m_StartColor = m_StartColor;
        ColorHSV.m_EndColor = m_EndColor;
        // Converts both colours once; ChangeColorHSV reads only these cached values.
        ColorHSV.StartHSV();

        HitDelay.Start();
    }

    // 设置计时器的目标
    public void SetTimerTarget(float target)
    {
        // Callers pass 0 to end an animation or a cooldown.
        m_Time.SetTarget(target);
        m_Time.Start();
    }

    /// <summary>
    /// 重新设置血值
    /// </summary>
    public void ReSetStartHP()
    {
        // Start HP and current HP both come from UserData, so every reset block begins at the
        // level's square HP.
        _StartHP = UserData.instance.currentSquareHP;
		_StartHPIndex = UserData.instance.currentSquareHPIndex;
        _CurrentHP = _StartHP;
		_CurrentHPIndex = _StartHPIndex;
		_IsDie = false;
    }

    /// <summary>
    /// 初始颜色
    /// </summary>
    public void SetStartColor()
    {
        m_SpriteRenderer.color = m_StartColor;
    }

    // 1.重新设置血量  2.片技颜色 3.设置开关
    public void ReSetAtb()
    {
        this.SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;
        ReSetStartHP();
        SetStartColor();
        _HPText.GetComponent<TextMesh>().text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
    }

    void Update()
    {  
        // HitDelay advances only while it runs; once the target is reached it is set back to 0,
        // which ends the cooldown that TirggerCastAge checks.
        if (HitDelay.HasTarget() && !HitDelay.ReachTarget())
        {
            HitDelay.Update();
        }
        if(HitDelay.HasTarget() && HitDelay.ReachTarget())
        {
            HitDelay.SetTarget(0);
            HitDelay.Start();
        }

        if (m_Time.HasTarget() && !m_Time.ReachTarget())
        {
            m_Time.Update();
            // 播放生
            if (m_IsBirth)
            {
                // A grow-in scales the sprite up from nothing, while a hit pulse scales it from
                // 90% of startSize.
                m_SpriteRenderer.transform.localScale = Vector3.Lerp(Vector3.zero, startSize, m_Time.Completion);
            }
            else
            {
                m_SpriteRenderer.transform.localScale = Vector3.Lerp(startSize * 0.9f, startSize, m_Time.Completion);
            }
        }
        if (m_Time.HasTarget() && m_Time.ReachTarget())
        {
            // Snaps to startSize so the scale never stays partway. A finished grow-in clears
            // m_IsBirth, and a finished pulse restores the HP font colour that PlayAnimation set
            // to white.
            if (m_IsBirth)
            {
                m_SpriteRenderer.transform.localScale = startSize;
                m_IsBirth = false;
            }
            else
            {
                m_SpriteRenderer.transform.localScale = startSize;
                _HPText.color = m_FontStartColor;
            }
            m_IsPlay = false;
            SetTimerTarget(0);
        }
    }

    /// <summary>
    /// 开关是否显示
    /// </summary>
    /// <param name="onoff"></param>
    public void SwitchSquaer(bool onoff,bool canplay = false)
    {
        // Turning a block on resets it the same way ReSetAtb does. Turning it off hides the
        // sprite, the collider and the text, and plays the burst only when canplay is true.
        if (onoff)
        {
            this.SetTimerTarget(0.3f);
            m_IsPlay = true;
            m_IsBirth = true;
            ReSetStartHP();
            SetStartColor();
            _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);

        }
        m_SpriteRenderer.enabled = onoff;
        m_CCollider.enabled = onoff;
        _HPText.gameObject.SetActive(onoff);
        if (!onoff)
        {
            // 如果不为奔溃 那么播放会消失的形态 
            if (canplay)
            {
                _SquareBoomEffect.gameObject.SetActive(true);
                _SquareBoomEffect.Play();
            }
        }
    }

    /// <summary>
    /// 死亡效果
    /// </summary>
    public void CheckDie()
    {
        if (_IsDie)
        {
            m_IsPlay = false;
            m_SpriteRenderer.transform.localScale = startSize;
            _HPText.color = m_FontStartColor;
            SetTimerTarget(0);
        }
    }

    /// <summary>
    /// The base version does nothing; BlockBody overrides it.
    /// </summary>
    public virtual void HitCast(object[] massage)
    {

    }

    public void PlayAnimation(float time)
    {
        // Runs only when no animation is playing and the block is alive. A hit pulse leaves
        // m_IsPlay false, so each later hit restarts the pulse, while a grow-in keeps m_IsPlay set
        // so no pulse can cut it short.
        if (!m_IsPlay)
        {
            if (!_IsDie)
            {
                _HPText.color = Color.white;
                this.SetTimerTarget(time);
                if (m_IsBirth)
                {
                    m_IsPlay = true;
                }
            }
        }
    }
}
