/*
 * Grants in-game rewards for ad placements and tracks ad state in two static flags, m_HaveADS and
 * m_ADSPlaying. ShowADS either grants the reward at once, by passing a made-up "place_value"
 * string to GetADSReward, or asks the current Android activity to show an ad. GetADSStatus and
 * GetADSReward take "type_value" messages and route them to the reward methods. Each reward method
 * updates UserData, saves it and refreshes the UI. Most reward paths end by clearing m_ADSPlaying.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnityADSClass : MonoBehaviour {
	/// <summary>
	/// Set true on each ShowADS call and false when ads are removed. A status value of 0 or 1
	/// overwrites it.
	/// </summary>
	public static bool m_HaveADS;

	/// <summary>
	/// Set when an ad is requested. currAdStatus("0") and most reward paths clear it.
	/// </summary>
	public static bool m_ADSPlaying;

	public static void ShowADS(int adPlace) {
		m_HaveADS = true;
		if (UserData.instance.removeADS) {
			m_HaveADS = false;
			// Integer Random.Range excludes its maximum, so the value is 1 or 2. For example,
			// place 2 can become "2_2", which reaches OfflineCollect(2) for double gold.
			new UnityADSClass().GetADSReward(adPlace.ToString() + "_" + UnityEngine.Random.Range(1, 3));
			return;
		} else {
			if (GameController.instance.m_EditTest) {
				new UnityADSClass().GetADSReward(adPlace.ToString() + "_" + UnityEngine.Random.Range(1, 3));
				return;
			} else {
				// Gets UnityPlayer.currentActivity and calls isLoaded, then showAds, with the
				// placement. The result of isLoaded is not read here.
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				jo.Call("isLoaded", adPlace);
				jo.Call("showAds", adPlace);
				// Releases the Java references made for this single call.
				jo.Dispose();
				jc.Dispose();
				m_ADSPlaying = true;
			}
		}
	}

	/// <summary>
	/// Any string other than "0" or "1" leaves the flag unchanged.
	/// </summary>
	public void currAdStatus(string state) {
		if (state == "0") {
			m_ADSPlaying = false;
		} else if (state == "1") {
			m_ADSPlaying = true;
		}
	}

	public void GetADSStatus(string message) {
		// The message needs two '_'-separated integers, or Split indexing or int.Parse throws.
		string[] strArray = message.Split(new char[] {'_'});
		int index = int.Parse(strArray[0]);
		int value = int.Parse(strArray[1]);
		if (value == 0) {
			m_HaveADS = false;
		} else if (value == 1) {
			m_HaveADS = true;
		}
		Debug.LogError("Android Message : Type-" + index + " index- " + value + " & HaveADS : " + m_HaveADS);
		// With value 0, OfflineCollect still grants single gold and CollectADSReward still grants
		// single collected gold. OfflineCollectDouble returns at once.
		if (index != 0 && value == 0) {
			switch (index) {
			case 2:
				OfflineCollect(value);
				break;
			case 3:
				OfflineCollectDouble(value);
				break;
			case 8:
				CollectADSReward(value);
				break;
			}
		}
		// Type 4 drives the gain button and type 3 enables the double-gold button. Values other
		// than 0 or 1 leave the UI unchanged.
		if (index == 4) {
			if (value == 1) {
				Debug.LogError("Is RewareVideo Loadend");
				GameMain.uiMain._BottomPanels[0].UpdateGainButtonInfo(true);
			} else if (value == 0) {
				GameMain.uiMain._BottomPanels[0].UpdateGainButtonInfo(false);
			}
		}
		if (index == 3) {
			if (value != 1) {
				if (value == 0) {
					GameMain.uiMain._CollectMask._DoubleGoldButton.interactable = false;
				}
			} else {
				Debug.LogError("Is Double RewareVideo Loadend");
				GameMain.uiMain._CollectMask._DoubleGoldButton.interactable = true;
			}
		}
	}

	public void GetADSReward(string message) {
		string[] strArray = message.Split(new char[] {'_'});
		int index = int.Parse(strArray[0]);
		int value = int.Parse(strArray[1]);
		Debug.LogError("Android Message type : " + index + " & index : " + value);
		// Type 1 does nothing. Type 3 always doubles whatever the value is. Types 4 to 6 pass the
		// type, not the value, to GetBuff.
		switch (index) {
		case 1:
			break;
		case 2:
			OfflineCollect(value);
			break;
		case 3:
			OfflineCollectDouble(1);
			break;
		case 4:
			GetBuff(index);
			break;
		case 5:
			GetBuff(index);
			break;
		case 6:
			GetBuff(index);
			break;
		case 7:
			GetFreeDiamonds(value);
			break;
		case 8:
			CollectADSReward(value);
			break;
		}
	}

	/// <summary>
	/// Index works as a multiplier on the pending offline total. Both 0 and 1 credit it once, and 2
	/// credits it twice with the larger 50-coin effect.
	/// </summary>
	public void OfflineCollect(int index) {
		// With nothing pending, it returns without clearing m_ADSPlaying.
		if (UserData.instance._TotalDamage <= 0f) {
			return;
		}
		if (index == 0) {
			GameMain.worldRoot.StartGoldEffectOBJ(20, GameMain.uiMain._CollectMask._GoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, false);
			GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage, UserData.instance._TotalDamageIndex, 1.5f);
			UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage, UserData.instance._TotalDamageIndex);
			// goldIndex is read from MathfExpand.ADDIndex right after ADD, so these two lines must
			// stay together.
			UserData.instance.goldIndex = MathfExpand.ADDIndex;
		} else {
			GameMain.worldRoot.StartGoldEffectOBJ((index == 1) ? 20 : 50, GameMain.uiMain._CollectMask._GoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, (index == 1) ? false : true);
			GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * index, UserData.instance._TotalDamageIndex, 1.5f);
			UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * index, UserData.instance._TotalDamageIndex);
			UserData.instance.goldIndex = MathfExpand.ADDIndex;
		}
		// Zeroing the pending total after crediting it stops a second claim of the same gold.
		UserData.instance._TotalDamage = 0f;
		UserData.instance._TotalDamageIndex = 0;
		UserData.instance.SaveAsync();
		GameMain.instance._CanSaveUserData = true;
		GameMain.uiMain._BottomPanels[1].CheckBallItemButtonInfo();
		GameMain.uiMain._BottomPanels[2].CheckBigBallItemButtonInfo();
		GameMain.uiMain._CollectMask.gameObject.SetActive(false);
		m_ADSPlaying = false;
	}

	/// <summary>
	/// Any nonzero index doubles the reward.
	/// </summary>
	public void OfflineCollectDouble(int index) {
		if (index == 0) {
			return;
		}
		Debug.LogError("OfflineCollectDouble");
		if (UserData.instance._TotalDamage <= 0f) {
			return;
		}
		GameMain.worldRoot.StartGoldEffectOBJ(50, GameMain.uiMain._CollectMask._GoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
		GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * 2f, UserData.instance._TotalDamageIndex, 1.5f);
		UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * 2f, UserData.instance._TotalDamageIndex);
		UserData.instance.goldIndex = MathfExpand.ADDIndex;
		UserData.instance._TotalDamage = 0f;
		UserData.instance._TotalDamageIndex = 0;
		UserData.instance.SaveAsync();
		GameMain.instance._CanSaveUserData = true;
		GameMain.uiMain._BottomPanels[1].CheckBallItemButtonInfo();
		GameMain.uiMain._BottomPanels[2].CheckBigBallItemButtonInfo();
		GameMain.uiMain._CollectMask.gameObject.SetActive(false);
		m_ADSPlaying = false;
	}

	/// <summary>
	/// Types 4, 5 and 6 map to GainInfo[0], [1] and [2]. For example, 5 adds GainInfo[1].value to
	/// speedDoubleTime. Any other index only saves and clears the flag.
	/// </summary>
	public void GetBuff(int index) {
		if (index == 4) {
			UserData.instance.tapXSixTime += GameResInfo.instance.GainInfo[index - 4].value;
			GameMain.uiMain._BottomPanels[0].ChangeClickItemColor(Color.yellow);
		} else if (index == 5) {
			UserData.instance.speedDoubleTime += GameResInfo.instance.GainInfo[index - 4].value;
			GameMain.worldRoot.AllBallSpeedDouble(true);
		} else if (index == 6) {
			UserData.instance.revenueDoubleTime += GameResInfo.instance.GainInfo[index - 4].value;
			UserData.instance.temporaryMultiple = 1;
		}
		UserData.instance.SaveAsync();
		// In edit-test mode the gain button is left as it is.
		if (!GameController.instance.m_EditTest) {
			GameMain.uiMain._BottomPanels[0].UpdateGainButtonInfo(false);
		}
		m_ADSPlaying = false;
	}

	/// <summary>
	/// Uses one free claim, resets the refresh timer and adds 4 gameGold. Panel 4 stays open only
	/// while claims remain.
	/// </summary>
	public void GetFreeDiamonds(int index) {
		if (index == 0) {
			return;
		}
		UserData.instance.currentfreeCount--;
		UserData.instance.freeRefreshTime = 43200.0f;
		UserData.instance.gameGold += 4;
		UserData.instance.SaveAsync();
		GameMain.uiMain.UpdateGameGold();
		if (UserData.instance.currentfreeCount > 0) {
			GameMain.uiMain._BottomPanels[4].FreeDiamondOpen(1);
		} else {
			GameMain.uiMain._BottomPanels[4].FreeDiamondClose(1);
		}
		m_ADSPlaying = false;
	}

	/// <summary>
	/// Uses the current uncollected gold. Indexes 0 and 1 credit it once over 3 seconds, and 2
	/// credits it twice over 4 seconds with the 50-coin effect.
	/// </summary>
	public void CollectADSReward(int index) {
		if (GameMain.instance._CurrentGold <= 0.0f) {
			return;
		}
		if (index == 0) {
			GameMain.worldRoot.StartGoldEffectOBJ(15, GameMain.uiMain._CollectButton.transform.position, GameMain.uiMain._AssetsImage.transform.position, false);
			GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, 3f);
			GameMain.instance.CurrengGoldSaveInUserData(1);
			GameMain.uiMain.UpdateTopPanelInfo();
		} else {
			GameMain.worldRoot.StartGoldEffectOBJ((index == 1) ? 15 : 50, GameMain.uiMain._CollectButton.transform.position, GameMain.uiMain._AssetsImage.transform.position, (index == 1) ? false : true);
			GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, GameMain.instance._CurrentGold * index, GameMain.instance._CurrentGoldIndex, (index == 1) ? 3f : 4f);
			GameMain.instance.CurrengGoldSaveInUserData(index);
			GameMain.uiMain.UpdateTopPanelInfo();
		}
		// Logs the player level and the multiplier that was used.
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("click_main_collectGold : Level-" + UserData.instance.level + " : ADSType-" + index);
		m_ADSPlaying = false;
	}
}
