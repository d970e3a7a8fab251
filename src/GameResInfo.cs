using UnityEngine;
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
