/*
 * Keeps the player's whole save in one object that LitJson turns into text for GamePersist under
 * the name UserData. Init loads that text if it exists; otherwise it builds a new save from
 * GameResInfo's ball tables and writes it at once. NewRun resets the per-run fields and lists, and
 * CreateNewGame reruns it on the live instance and saves. Most amounts are a float with a matching
 * int index, set and reset together.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 用户数据 (存档)
/// </summary>
public class UserData
{
    const string SAVE_NAME = "UserData";

    // internal: LitJson writes every public field, static ones too
    internal static UserData instance;

    public string version;
    public bool firstGame;
    public int level;
    public float gold;
    public int goldIndex;
    public int gameGold;
    public float currentCollect;
    public int currentCollectIndex;
    public int currentGameLanguage;
    public bool audio;
    public bool removeADS;
    // 新手引导
    public bool adoptTips;
    public int adoptTipsIndex;
    // 收益倍数
    public int currentMultiple;
    public int temporaryMultiple;
    // 增益剩余的秒数
    public float tapXSixTime;
    public float speedDoubleTime;
    public float revenueDoubleTime;
    // 免费砖石
    public int freeCount;
    public int currentfreeCount;
    public float freeRefreshTime;
    // 评价
    public int EvaluateBoolIndex;
    public bool InGetEvaluat;
    // 离线收益
    public float _TotalDamage;
    public int _TotalDamageIndex;
    // 方块
    public float currentSquareHP;
    public int currentSquareHPIndex;
    public List<float> currentSquareHPList;
    public List<int> currentSquareHPIndexList;
    public float _CurrentHitDamage;
    public int _CurrentHitDamageIndex;
    public float _SquareTotalHP;
    public int _SquareTotalHPIndex;
    // 球 (0为点击)
    public List<bool> unlockBall;
    public List<int> currentBallLevel;
    public List<float> currentBallDamage;
    public List<int> currentBallDamageIndex;
    public List<float> currentBallCost;
    public List<int> currentBallCostIndex;
    // 大球
    public List<bool> unlockBigBall;
    public List<int> currentBigBallLevel;
    public List<float> currentBigBallDamage;
    public List<int> currentBigBallDamageIndex;
    public List<float> currentBigBallCost;
    public List<int> currentBigBallCostIndex;

    public static void Init()
    {
        // Loaded text is used as it is: fields missing from it keep C# defaults, not the values a
        // new save gets below.
        string text = GamePersist.Load(SAVE_NAME);
        if (text != null)
        {
            instance = JsonMapper.ToObject<UserData>(text);
            return;
        }
        // A new save needs GameResInfo.instance already loaded, since both ball tables are read
        // from it.
        instance = new UserData();
        // The version text is the local creation time in the current culture's format.
        instance.version = DateTime.Now.ToString();
        instance.firstGame = true;
        instance.audio = true;
        instance.adoptTips = true;
        instance.freeCount = 3;
        instance.currentfreeCount = instance.freeCount;
        instance.unlockBigBall = new List<bool>();
        instance.currentBigBallLevel = new List<int>();
        instance.currentBigBallDamage = new List<float>();
        instance.currentBigBallDamageIndex = new List<int>();
        instance.currentBigBallCost = new List<float>();
        instance.currentBigBallCostIndex = new List<int>();
        // Big-ball lists get one entry per BigBallBodyData row only here, so a loaded save keeps
        // the lengths it was written with, and NewRun never rebuilds them.
        foreach (BigBallBodyData data in GameResInfo.instance.BigBallBodyData)
        {
            instance.unlockBigBall.Add(data.islock);
            instance.currentBigBallLevel.Add(1);
            instance.currentBigBallDamage.Add(data.damage);
            instance.currentBigBallDamageIndex.Add(data.damageindex);
            instance.currentBigBallCost.Add(data.cost);
            instance.currentBigBallCostIndex.Add(data.costindex);
        }
        instance.NewRun();
        instance.SaveAsync();
    }

    /// <summary>
    /// 一局的开始：等级、金币、方块和球
    /// </summary>
    void NewRun()
    {
        // Each float is zeroed together with its int index, so no pair mixes old and new halves;
        // square HP restarts at 10.
        level = 1;
        gold = 0;
        goldIndex = 0;
        currentCollect = 0;
        currentCollectIndex = 0;
        _TotalDamage = 0;
        _TotalDamageIndex = 0;
        currentSquareHP = 10;
        currentSquareHPIndex = 0;
        currentSquareHPList = new List<float>();
        currentSquareHPIndexList = new List<int>();
        _CurrentHitDamage = 0;
        _CurrentHitDamageIndex = 0;
        _SquareTotalHP = 0;
        _SquareTotalHPIndex = 0;
        unlockBall = new List<bool>();
        currentBallLevel = new List<int>();
        currentBallDamage = new List<float>();
        currentBallDamageIndex = new List<int>();
        currentBallCost = new List<float>();
        currentBallCostIndex = new List<int>();
        for (int i = 0; i < GameResInfo.instance.BallBodyData.Count; i++)
        {
            BallBodyData data = GameResInfo.instance.BallBodyData[i];
            // Entry 0 stores false whatever its row says, and the rest copy islock: rows with
            // islock true, true, false give false, true, false.
            unlockBall.Add(i != 0 && data.islock);
            currentBallLevel.Add(1);
            currentBallDamage.Add(data.damage);
            currentBallDamageIndex.Add(data.damageindex);
            currentBallCost.Add(data.cost);
            currentBallCostIndex.Add(data.costindex);
        }
    }

    /// <summary>
    /// Writes the whole object before returning; an I/O failure from File.WriteAllText reaches the
    /// caller.
    /// </summary>
    public void SaveAsync()
    {
        GamePersist.Save(SAVE_NAME, JsonMapper.ToJson(this));
    }

    /// <summary>
    /// 转生：重新开始一局，砖石、倍数、大球、设置和评价保留
    /// </summary>
    public void CreateNewGame()
    {
        NewRun();
        // NewRun leaves adoptTips untouched, so it is cleared here before the save.
        adoptTips = false;
        SaveAsync();
    }
}
