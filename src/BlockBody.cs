/*
 * Applies damage to a block whose HP is held as a float mantissa plus a thousands index. It
 * credits the amount dealt to the world's hit tally and to gold, and handles the block's death and
 * the level advance. Direct hits arrive through either HitCast overload and splash hits through
 * TirggerCastAge. All three cap the credited amount at the remaining HP, subtract through
 * MathfExpand, and on death zero the HP and hide the block; when HaveLifeSquare reports no live
 * block left they also raise the level, grow square HP and save. Every hit ends by pulsing the
 * sprite and refreshing the HP text, the hue and the top panel.
 */
using UnityEngine;

public class BlockBody : BlockParent {

    //攻击力
    float damage;
    //攻击力 索引
    int damageindex;
    // 实际造成的伤害
    float Damage;
    // 实际造成的伤害的索引
    int DamageIndex;

    //  球效果的范围 
    float Radius;
    // 距离
    float distance;
    // 溅射伤害
    float rangedamage;

    /// <summary>
    /// Unity runs this after OnEnable, so for the tips block it overwrites the HP text that
    /// OnEnable just wrote; clearing the flag means the tips look is applied only once.
    /// </summary>
    void Start()
	{
		if (m_IsTipsSquaer) {
			_HPText.GetComponent<TextMesh>().text = "Tap Here";
			_HPText.GetComponent<TextMesh>().characterSize = 0.015f;
			m_SpriteRenderer.color = m_TipsColor;
			m_IsTipsSquaer = false;
		}
		else {
        	_HPText.GetComponent<TextMesh>().text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
		}
        HitDelay.Start();
    }
    /// <summary>
    /// Runs on every activation, including after the block was deactivated on death, so a reused
    /// block gets the current UserData HP, the start colour and a fresh 0.3 s grow-in; these are
    /// the same steps as ReSetAtb.
    /// </summary>
    void OnEnable()
    {
        SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;
        ReSetStartHP();
        SetStartColor();
        _HPText.GetComponent<TextMesh>().text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
    }

	// 直接攻击
	public override void HitCast(object[] massage)
    {
      // Expects the damage mantissa as a boxed float at index 0 and its thousands index as a boxed
      // int at index 1; any other boxed type throws InvalidCastException on unboxing.
      damage = (float)massage[0];
      damageindex = (int)massage[1];

      // Caps the credited damage at the remaining HP. Compare is true when damage >= HP, so with
      // HP (300, 1) and damage (2, 2) the credited amount becomes (300, 1).
      Damage = !MathfExpand.Compare(damage, damageindex, _CurrentHP, _CurrentHPIndex) ? damage : _CurrentHP;
      DamageIndex = !MathfExpand.Compare(damage, damageindex, _CurrentHP, _CurrentHPIndex) ? damageindex : _CurrentHPIndex;

      // ADD reports the result's index only through the static ADDIndex, so that value must be
      // copied right after the call, before the next ADD overwrites it.
      GameMain.worldRoot._CurrentHitDamage = MathfExpand.ADD(GameMain.worldRoot._CurrentHitDamage, GameMain.worldRoot._CurrentHitDamageIndex, Damage, DamageIndex);
            GameMain.worldRoot._CurrentHitDamageIndex = MathfExpand.ADDIndex;

            // Gold is the capped damage times 1 plus the two multipliers. GetIndex must run before
            // AsFloat because it tests the unscaled value: 400 at index 1 with multipliers 1 and
            // 0.5 gives 1000, so the index becomes 2 and the mantissa 1.
            Damage = Damage * (1 + UserData.instance.temporaryMultiple + UserData.instance.currentMultiple);
            DamageIndex = MathfExpand.GetIndex(Damage, DamageIndex);
            Damage = MathfExpand.AsFloat(Damage);
            GameMain.instance._CurrentGold = MathfExpand.ADD(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, Damage, DamageIndex);
            GameMain.instance._CurrentGoldIndex = MathfExpand.ADDIndex;

            // HP falls by the full, uncapped damage. SUB keeps HP's index, and CheckNum borrows
            // one index when the result drops below 1: 1.2 at index 2 minus 500 at index 1 leaves
            // 0.7, which is stored as 700 at index 1.
            _CurrentHP = MathfExpand.SUB(_CurrentHP, _CurrentHPIndex, damage, damageindex);
      // CheckNum still reads the old index here and reports the adjusted one in MathfSUBIndex,
      // which is copied on the next line.
      _CurrentHP = MathfExpand.CheckNum(_CurrentHP, _CurrentHPIndex);
      _CurrentHPIndex = MathfExpand.MathfSUBIndex;

      if (_CurrentHP < 1)
      {
        _CurrentHP = 0;
        _SquareBoomEffect.Play();
        _IsDie = true;
        // CheckDie stops any running scale animation and snaps the sprite to full size before the
        // block is hidden.
        CheckDie();

        // The level advances only when this was the last live block. Square HP grows by 1.5 from
        // the second level on and is renormalised with GetIndex, then AsFloat: 800 becomes 1200,
        // stored as 1.2 one index higher.
        if (!GameMain.worldRoot.HaveLifeSquare())
        {
          UserData.instance.level++; GameMain.uiMain._BottomPanels[2].CheckPrestigeItemInfo();
          if (UserData.instance.level > 1)
          {
            UserData.instance.currentSquareHP = UserData.instance.currentSquareHP * 1.5f;
            UserData.instance.currentSquareHPIndex = MathfExpand.GetIndex(UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex);
            UserData.instance.currentSquareHP = MathfExpand.AsFloat(UserData.instance.currentSquareHP);
          }

          // Progress is saved before UpdateSquare is called for the new level.
          UserData.instance.SaveAsync();
          GameMain.worldRoot.UpdateSquare(); ;
        }
        // Deactivating m_BlockBody's GameObject means the next OnEnable restores it at full HP.
        m_BlockBody.gameObject.SetActive(false);
      }

            // m_IsClickHit is a one-shot flag: it selects tap feedback for this hit only and is
            // cleared afterwards, so later hits play no tap effect unless it is set again.
            if (m_IsClickHit)
            {

                // While adoptTipsIndex is 0, each tapped hit moves the tips to step 1.
                if(UserData.instance.adoptTipsIndex == 0)
                {
                    GameMain.uiMain.TipsMoveTo(1);
                }
               

                // A positive tapXSixTime picks the alternate tap effect.
                if(UserData.instance.tapXSixTime>0)
                {
                    m_ClickHitEffectHOT.Play();
                }
                else
                {
                    m_ClickHitEffect.Play();
                }
           
                m_IsClickHit = false;
            }
        

            // Starts a 0.2 s pulse that grows the sprite back from 90% of its size; PlayAnimation
            // skips it for a dead block.
            PlayAnimation(0.2f);
      _HPText.GetComponent<TextMesh>().text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
      // The hue follows the remaining fraction of HP. CompareMax expresses the current HP in the
      // start index's units, so HP (500, 2) against a start of (2, 3) gives 0.5 / 2 = 0.25.
      m_SpriteRenderer.color = ColorHSV.ChangeColorHSV(MathfExpand.CompareMax(_CurrentHP, _CurrentHPIndex, _StartHPIndex) / _StartHP);
      GameMain.uiMain.UpdateTopPanelInfo();

                // Restores the normal HP font size after the smaller tips size set in Start.
                if (_HPText.GetComponent<TextMesh>().characterSize != 0.020f)
                {
        	_HPText.GetComponent<TextMesh>().characterSize = 0.020f;

                }
        }
    /// <summary>
    /// Follows the same steps as the object[] overload but takes the damage mantissa and index
    /// directly, and it also logs the level change.
    /// </summary>
    public void HitCast(float damage,int damageindex)
    {
        Damage = !MathfExpand.Compare(damage,damageindex,_CurrentHP,_CurrentHPIndex) ? damage : _CurrentHP;
        DamageIndex = !MathfExpand.Compare(damage, damageindex, _CurrentHP, _CurrentHPIndex) ? damageindex : _CurrentHPIndex;

        GameMain.worldRoot._CurrentHitDamage = MathfExpand.ADD(GameMain.worldRoot._CurrentHitDamage, GameMain.worldRoot._CurrentHitDamageIndex, Damage, DamageIndex);
        GameMain.worldRoot._CurrentHitDamageIndex = MathfExpand.ADDIndex;

        Damage = Damage * (1 + UserData.instance.temporaryMultiple + UserData.instance.currentMultiple); 
        DamageIndex =  MathfExpand.GetIndex (Damage,DamageIndex);
        Damage = MathfExpand.AsFloat(Damage);
        GameMain.instance._CurrentGold = MathfExpand.ADD(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, Damage, DamageIndex);
        GameMain.instance._CurrentGoldIndex = MathfExpand.ADDIndex;
        
        // As in the other overload, HP falls by the uncapped damage, with at most one borrow in
        // CheckNum.
        _CurrentHP = MathfExpand.SUB(_CurrentHP, _CurrentHPIndex, damage, damageindex);
        _CurrentHP = MathfExpand.CheckNum(_CurrentHP, _CurrentHPIndex);
        _CurrentHPIndex = MathfExpand.MathfSUBIndex;

        if (_CurrentHP < 1)
        {
            _CurrentHP = 0;
            _SquareBoomEffect.Play();
			_IsDie = true;
            CheckDie();
            if(!GameMain.worldRoot.HaveLifeSquare())
            {
                Debug.LogError("UpdateLevel");
                UserData.instance.level++; GameMain.uiMain._BottomPanels[2].CheckPrestigeItemInfo();
                if (UserData.instance.level > 1)
                {
                    UserData.instance.currentSquareHP = UserData.instance.currentSquareHP * 1.5f;
                    UserData.instance.currentSquareHPIndex = MathfExpand.GetIndex(UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex);
                    UserData.instance.currentSquareHP = MathfExpand.AsFloat(UserData.instance.currentSquareHP);
                }
                

                UserData.instance.SaveAsync();
                GameMain.worldRoot.UpdateSquare(); ;
            }
            m_BlockBody.gameObject.SetActive(false);
        }

               if (m_IsClickHit)
            {
                
                if(UserData.instance.adoptTipsIndex == 0)
                {
                    GameMain.uiMain.TipsMoveTo(1);
                }

                if(UserData.instance.tapXSixTime>0)
                {
                    m_ClickHitEffectHOT.Play();
                }
                else
                {
                    m_ClickHitEffect.Play();
                }
           
                m_IsClickHit = false;
            }
            

            PlayAnimation(0.2f);
        _HPText.GetComponent<TextMesh>().text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
        m_SpriteRenderer.color = ColorHSV.ChangeColorHSV(MathfExpand.CompareMax(_CurrentHP, _CurrentHPIndex, _StartHPIndex) / _StartHP);
        GameMain.uiMain.UpdateTopPanelInfo();

                if (_HPText.GetComponent<TextMesh>().characterSize != 0.020f)
                {
        	_HPText.GetComponent<TextMesh>().characterSize = 0.020f;

                }
    }

	// 相切攻击
	public void TirggerCastAge(float damage,int damageindex,float Radius,float distance)
    {
        // Splash applies only within Radius. The amount falls linearly from full damage at the
        // centre to zero at the edge, so damage 100, Radius 2 and distance 0.5 give 75, kept at
        // damageindex.
        if (distance > Radius)
        {
            return;
        }

        // 计算出应当造成的伤害
        rangedamage = damage * (Radius - distance) / Radius;
        // 当伤害值不大于1时 不造成伤害
        if (MathfExpand.Compare(1, 0, rangedamage, damageindex))
        {
            // Compare(1, 0, ...) is true only for an amount at index 0 that is at most 1, so only
            // such small splash amounts are dropped.
            rangedamage = 0;
        }

        // This return also covers a hit exactly at distance == Radius.
        if (rangedamage == 0)
        {
            return;
        }
        // 不在冷却中 开始0.2秒的冷却
        if (!HitDelay.HasTarget())
        {
            // Each block takes at most one splash every 0.2 s; BlockParent.Update sets the target
            // back to 0 once it is reached, which ends the cooldown checked here.
            HitDelay.SetTarget(0.2f);
            HitDelay.Start();
        }
        // 冷却中 不造成伤害
        else
        {
            return;
        }

      // Here Compare(HP, splash) is true when HP >= splash, so the credited amount is the splash
      // itself, or the remaining HP when the splash is larger.
      Damage =  !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, rangedamage, damageindex) ? _CurrentHP : rangedamage;
      DamageIndex = !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, rangedamage, damageindex) ? _CurrentHPIndex : damageindex;

        GameMain.worldRoot._CurrentHitDamage = MathfExpand.ADD(GameMain.worldRoot._CurrentHitDamage, GameMain.worldRoot._CurrentHitDamageIndex, Damage, DamageIndex);
        GameMain.worldRoot._CurrentHitDamageIndex = MathfExpand.ADDIndex;

        // Splash gold is not scaled by the multipliers that direct hits use.
        GameMain.instance._CurrentGold = MathfExpand.ADD(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, Damage, DamageIndex);
        GameMain.instance._CurrentGoldIndex = MathfExpand.ADDIndex;

        // HP falls by the full splash amount, with the same single borrow in CheckNum.
        _CurrentHP = MathfExpand.SUB(_CurrentHP,_CurrentHPIndex,rangedamage,damageindex);
		_CurrentHP = MathfExpand.CheckNum(_CurrentHP, _CurrentHPIndex);
		_CurrentHPIndex = MathfExpand.MathfSUBIndex;
			
		if (_CurrentHP < 1)
        {
            _CurrentHP = 0;
            _SquareBoomEffect.Play();
			_IsDie = true;
            CheckDie();
            if(!GameMain.worldRoot.HaveLifeSquare())
            {
                Debug.LogError("UpdateLevel");
                UserData.instance.level++; GameMain.uiMain._BottomPanels[2].CheckPrestigeItemInfo();
                if (UserData.instance.level > 1)
                {
                    UserData.instance.currentSquareHP = UserData.instance.currentSquareHP * 1.5f;
                    UserData.instance.currentSquareHPIndex = MathfExpand.GetIndex(UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex);
                    UserData.instance.currentSquareHP = MathfExpand.AsFloat(UserData.instance.currentSquareHP);
                }
                UserData.instance.SaveAsync();
                GameMain.worldRoot.UpdateSquare(); ;
            }
            m_BlockBody.gameObject.SetActive(false);
        }

		        
            // Splash hits skip the tap feedback and the font size reset, but they pulse and
            // recolour the block like direct hits.
            PlayAnimation(0.2f);
        _HPText.GetComponent<TextMesh>().text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
        m_SpriteRenderer.color = ColorHSV.ChangeColorHSV(MathfExpand.CompareMax(_CurrentHP, _CurrentHPIndex, _StartHPIndex) / _StartHP);
        GameMain.uiMain.UpdateTopPanelInfo();      
    }
}
