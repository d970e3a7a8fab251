/*
 * Defines the row types of the game's data tables and loads them once at startup. Init
 * deserialises each table with LitJson from a JSON array stored in a TextAsset under
 * Resources/Data. It also turns the language rows into a dictionary keyed by id. Other code reads
 * the static instance afterwards; for example, MathfExpand.AsForFloat bounds the unit index by
 * CompanyData.Count.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
/// <summary>
/// 球的数据
/// </summary>
public class BallBodyData
{
	public int id;
	public string cnname;
	public string enname;
	public bool islock;
	public float size;
	public float speed;
	/// <summary>
	/// Damage and cost are mantissas, and damageindex and costindex are their thousands indexes, in
	/// the format MathfExpand uses.
	/// </summary>
	public float damage;
	public float cost;
	public int damageindex;
	public int costindex;
}

[System.Serializable]
/// <summary>
/// 大球的数据
/// </summary>
public class BigBallBodyData{
	public int id;
	public bool islock;
	public string cnname;
	public string enname;
	public float size;
	public float speed;
	public float damage;
	public float cost;
	public int needlevel;
	public float damageRadius;
	public int damageindex;
	public int costindex;
}

/// <summary>
/// 单位规则
/// </summary>
[System.Serializable]
public class CompanyData{
	public int id;
	public string company;
}

[System.Serializable]
/// <summary>
/// 语言规则
/// </summary>
public class GameLanguageData{
	public string id;
	public string Cn;
	public string En;
}

[System.Serializable]
/// <summary>
/// 商店信息
/// </summary>
public class ShopInfo{
	public int id;
	public string content;
	public string pricetext;
	public int multiple;
	public int price;
}

[System.Serializable]
/// <summary>
/// 增益信息 value为增益的秒数
/// </summary>
public class GainInfo{
	public int id;
	public string cnname;
	public string enname;
	public string buttext;
	public float value;
}

/// <summary>
/// 游戏数据 从Resources/Data读取
/// </summary>
public class GameResInfo
{
	public enum GainStoreKind { RemoveADS }
	public enum BuffStoreKind { Tapx6, SpeedDouble, RevenueDouble }

	public static GameResInfo instance;

	public List<BallBodyData> BallBodyData;
	public List<BigBallBodyData> BigBallBodyData;
	public List<CompanyData> CompanyData;
	public List<ShopInfo> ShopInfo;
	public List<GainInfo> GainInfo;
	public Dictionary<string, GameLanguageData> GameLanguageDataDIC = new Dictionary<string, GameLanguageData>();

	public static void Init()
	{
		// Replaces any earlier instance. LitJson maps JSON keys to the public field names of these
		// classes, so renaming a field stops it from loading.
		instance = new GameResInfo();
		instance.BallBodyData = Load<BallBodyData>("BallBodyData");
		instance.BigBallBodyData = Load<BigBallBodyData>("BigBallBodyData");
		instance.CompanyData = Load<CompanyData>("CompanyData");
		instance.ShopInfo = Load<ShopInfo>("ShopInfo");
		instance.GainInfo = Load<GainInfo>("GainInfo");
		foreach (GameLanguageData data in Load<GameLanguageData>("GameLanguageData"))
		{
			// Because this assigns through the indexer, a later row with the same id replaces an
			// earlier one instead of throwing.
			instance.GameLanguageDataDIC[data.id] = data;
		}
	}

	static List<T> Load<T>(string name)
	{
		// Resources.Load returns null for a missing asset, so a missing table throws
		// NullReferenceException here.
		return JsonMapper.ToObject<List<T>>(Resources.Load<TextAsset>("Data/" + name).text);
	}
}
