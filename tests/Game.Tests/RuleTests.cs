// The rules that the jobs rest on, related cases grouped.
using System;
using GameBasic;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Unit and scene tests for the game's number maths, text formats, timers, ad and shop handlers,
/// save data and small helpers, run through the helpers inherited from GameTest such as Start,
/// Host, U, Tab and Click.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>The operation as the game uses it, with the unit index it leaves behind.</summary>
    [Theory]
    [InlineData("ADD", 600f, 0, 500f, 0, 1.1f, 1)]
    [InlineData("ADD", 1.5f, 1, 500f, 0, 2f, 1)]
    [InlineData("ADD", 900f, 0, 999.5f, 1, 1f, 2)]
    [InlineData("ADD", 5f, 5, 7f, 0, 5f, 5)]
    [InlineData("SUB", 9f, 0, 4f, 0, 5f, 0)]
    [InlineData("SUB", 1.2f, 1, 500f, 0, 700f, 0)]
    [InlineData("SUB", 5f, 0, 1f, 1, 0f, 0)]
    [InlineData("SUB", 2f, 5, 3f, 0, 2f, 5)]
    [InlineData("AsForFloat", 1.5e7f, 0, 0f, 0, 15f, 2)]
    public void MathfExpandCarries(string op, float a, int ai, float b, int bi, float result, int index)
    {
        GameResInfo.Init();
        float r;
        int i;
        if (op == "ADD")
        {
            // ADD leaves the resulting unit index in the static ADDIndex, so it is read straight
            // after the call, before another call replaces it. For example, 600 at index 0 plus
            // 500 at index 0 is 1100, which carries to 1.1 at index 1. Adding 7 at index 0 to 5 at
            // index 5 leaves 5 at index 5, because the small addend is lost.
            r = MathfExpand.ADD(a, ai, b, bi);
            i = MathfExpand.ADDIndex;
        }
        else if (op == "SUB")
        {
            // SUB's result goes through CheckNum with the first operand's index before it is
            // compared. For example, 1.2 at index 1 minus 500 at index 0 gives 700 at index 0. 5
            // at index 0 minus 1 at index 1 is expected to give 0 at index 0, not a negative
            // value.
            r = MathfExpand.CheckNum(MathfExpand.SUB(a, ai, b, bi), ai);
            i = MathfExpand.MathfSUBIndex;
        }
        else
        {
            // AsForFloat rescales 1.5e7 at index 0 into 15 at index 2, which is a factor of 1000
            // per index step.
            r = MathfExpand.AsForFloat(a, ai);
            i = MathfExpand.MathfForIndex;
        }
        Assert.Equal(index, i);
        // The value is only checked to one decimal place, so 1.1 and 1.0 here allow for float
        // rounding in the carry.
        Assert.Equal(result, r, 1);
    }

    [Fact]
    public void MathfExpandComparisons()
    {
        // Compare is true when the first value is at least the second after both indexes are taken
        // into account: 1 at index 1 outranks 999 at index 0, and equal values count as true.
        Assert.True(MathfExpand.Compare(1, 1, 999, 0));
        Assert.True(MathfExpand.Compare(5, 0, 5, 0));
        Assert.False(MathfExpand.Compare(4.9f, 0, 5, 0));
        Assert.False(MathfExpand.Compare(999, 0, 1, 1));
        // CompareMax scales a value from a lower index down into a higher one, so 5 at index 1
        // becomes 0.005 at index 2. If the index is already higher, as in the next case, it stays
        // 5.
        Assert.Equal(0.005f, MathfExpand.CompareMax(5, 1, 2), 6);
        Assert.Equal(5f, MathfExpand.CompareMax(5, 2, 1));
        Assert.Equal(5e-9f, MathfExpand.CompareMax(5, 0, 5), 12);
        // GetIndex moves 1500 at index 1 up one step, and AsFloat divides by 1000 to give 1.5.
        Assert.Equal(2, MathfExpand.GetIndex(1500, 1));
        Assert.Equal(1.5f, MathfExpand.AsFloat(1500), 5);
    }

    [Fact]
    public void NumberAndTimeTexts()
    {
        Start();
        GameMain game = GameMain.instance;
        // The float and double overloads are expected to produce the same one-decimal
        // abbreviation.
        Assert.Equal("1.2M", game.NumericalConversion(1234567f));
        Assert.Equal("1.2M", game.NumericalConversion(1234567d));
        Assert.Equal("999", game.NumericalConversion(999f));
        // The S variant already abbreviates at 1000 as "1.0K". A value just under 1000 is shown
        // whole, without a decimal.
        Assert.Equal("1.0K", game.NumericalConversionS(1000f));
        Assert.Equal("999", game.NumericalConversionS(999.4f));
        // At index 0 the value is rounded with no suffix. At index 2 it gets one decimal and the
        // "M" suffix.
        Assert.Equal("13", game.GetCompanyStr(12.6f, 0));
        Assert.Equal("12.3M", game.GetCompanyStr(12.34f, 2));
        // FloatInHMS writes hours, minutes and seconds without zero padding: 3725 is 1 hour, 2
        // minutes and 5 seconds. The 59.9 case shows that fractional seconds are truncated.
        Assert.Equal("1:2:5", game.FloatInHMS(3725));
        Assert.Equal("12:0:0", game.FloatInHMS(43200));
        Assert.Equal("0:0:59", game.FloatInHMS(59.9f));
    }

    [Fact]
    public void TimedActionAndTimeCounter()
    {
        Scene.Reset();
        int every = 0, once = 0;
        TimedAction countdown = new TimedAction(() => every++, 3);
        TimedAction single = new TimedAction(() => once++, 0.5f, 0);
        TimeCounter counter = new TimeCounter();
        counter.SetTarget(1);
        counter.Start();
        for (int frame = 1; frame <= 330; frame++)
        {
            countdown.Update();
            single.Update();
            counter.Update();
            // After 30 updates against a target of 1, Completion is half. Completion then stays
            // capped at 1 by frame 330.
            if (frame == 30)
            {
                Assert.Equal(0.5f, counter.Completion, 3);
                Assert.False(counter.ReachTarget());
            }
        }
        // Over the 330 frames the countdown action is expected to run exactly three times and the
        // single action once.
        Assert.Equal(3, every);
        Assert.Equal(1, once);
        Assert.True(counter.ReachTarget());
        Assert.Equal(1f, counter.Completion);
        // Calling Start again and running 170 more frames leaves the count at three.
        countdown.Start();
        for (int frame = 0; frame < 170; frame++)
        {
            countdown.Update();
        }
        Assert.Equal(3, every);
        // A target of 0 counts as having no target.
        counter.SetTarget(0);
        Assert.False(counter.HasTarget());
    }

    [Theory]
    [InlineData("GetADSReward", "8_2", 20f, null)]
    [InlineData("GetADSStatus", "8_0", 10f, null)]
    [InlineData("GetADSReward", "2_2", 200f, null)]
    [InlineData("GetADSStatus", "2_0", 100f, null)]
    [InlineData("GetADSStatus", "3_0", 0f, "CollectMask/DoubleButton")]
    [InlineData("GetADSStatus", "4_0", 0f, "GainItem(Clone)[0]/Button")]
    [InlineData("GetADSReward", "7_0", 0f, null)]
    public void AdMessages(string method, string message, float gold, string buttonOff)
    {
        // TotalDamage and CurrentGold are set so each reward can be traced. "8_2" pays twice the
        // current gold, 20, and "8_0" pays 10. "2_2" pays twice the damage, 200, and "2_0" pays
        // 100. The other messages pay no gold and leave diamonds unchanged.
        Start(u => u._TotalDamage = 100);
        GameMain.instance._CurrentGold = 10;
        Host.SendMessageNextFrame("UnityADSClass", method, message);
        // The message is only delivered on the next frame, so a short play is needed before the
        // checks.
        Host.Play(0.1f);
        Assert.Equal(gold, U.gold);
        Assert.Equal(0, U.gameGold);
        if (buttonOff != null)
        {
            Assert.False(On(buttonOff));
        }
    }

    [Fact]
    public void UserDataNewGameSaveAndLoad()
    {
        Scene.Reset();
        // Saves go to the test's own directory, so each run starts from a fresh profile.
        Application.persistentDataPath = Dir;
        GamePersist.Init();
        GameResInfo.Init();
        UserData.Init();
        Assert.Equal((1, 0f, true, true, true), (U.level, U.gold, U.firstGame, U.audio, U.adoptTips));
        Assert.Equal((3, 3, 10f), (U.freeCount, U.currentfreeCount, U.currentSquareHP));
        Assert.Equal(26, U.unlockBall.Count);
        // The first ball starts locked and the second unlocked.
        Assert.Equal(new[] { false, true }, U.unlockBall.GetRange(0, 2));
        Assert.Equal(11.45f, U.currentBallCost[0]);
        Assert.Equal(new[] { true, true, true, true, true }, U.unlockBigBall);

        UserData first = U;
        U.level = 12;
        U.gold = 3.5f;
        U.goldIndex = 2;
        U.gameGold = 77;
        U.currentMultiple = 3;
        U.audio = false;
        U.EvaluateBoolIndex = 2;
        U.unlockBigBall[0] = false;
        U.currentBigBallLevel[0] = 4;
        U.currentBallCost[3] = 1.15f;
        U.currentSquareHPList.Add(7.25f);
        U.currentSquareHPIndexList.Add(1);
        U.SaveAsync();
        // The JSON is taken after SaveAsync. Init straight afterwards must build a new instance
        // that serialises to exactly the same text.
        string saved = JsonMapper.ToJson(U);
        UserData.Init();
        Assert.NotSame(first, U);
        Assert.Equal(saved, JsonMapper.ToJson(U));

        // CreateNewGame resets level, gold, its index, tips, the square list and ball costs. It
        // keeps diamonds, the multiplier, audio, the evaluate index and big-ball progress. Tips
        // come back false, unlike a first launch.
        U.CreateNewGame();
        UserData.Init();
        Assert.Equal((1, 0f, 0, false), (U.level, U.gold, U.goldIndex, U.adoptTips));
        Assert.Empty(U.currentSquareHPList);
        Assert.Equal(250f, U.currentBallCost[3]);
        Assert.Equal((77, 3, false, 2), (U.gameGold, U.currentMultiple, U.audio, U.EvaluateBoolIndex));
        Assert.Equal((false, 4), (U.unlockBigBall[0], U.currentBigBallLevel[0]));
    }

    [Theory]
    [InlineData(10, 15, 15)]
    [InlineData(11, 13, 16)]
    public void FieldSizeByLevel(int level, int least, int most)
    {
        Start(u => u.level = level);
        // Level 10 is expected to spawn exactly 15 live objects, while level 11 may spawn between
        // 13 and 16.
        Assert.InRange(Live.Count, least, most);
    }

    /// <summary>The last item of each shop range: diamond pack (approved here), multiplier, timewarp.</summary>
    [Theory]
    [InlineData(6, 0, 2000, 0)]
    [InlineData(10, 700, 0, 10)]
    [InlineData(14, 900, 0, 0)]
    public void ShopRanges(int index, int diamonds, int left, int multiple)
    {
        // The second ball is locked so that the shop state does not depend on that unlock.
        Start(u => { u.gameGold = diamonds; u.unlockBall[1] = false; });
        UnityPurchasing.ApprovePurchases = true;
        Tab("Shop");
        Click(Item(3, index) + "/Button");
        Host.Play(0.1f);
        Assert.Equal(left + "G", Text("GameGoldPanel/Text"));
        Assert.Equal(multiple, U.currentMultiple);
        // Only the timewarp, item 14, opens the collect mask. After three seconds it shows the
        // gold earned.
        Assert.Equal(index == 14, UI._CollectMask.gameObject.activeSelf);
        if (index == 14)
        {
            Assert.Equal("After 14Day \nyou have earned:", Text("CollectMask/WelcomeText"));
            Host.Play(3);
            Assert.Equal("2.4M", Text("CollectMask/GoldText"));
        }
    }

    [Fact]
    public void ApprovedRemoveAdsSkipsTheAds()
    {
        Start();
        UnityPurchasing.ApprovePurchases = true;
        Tab("Setting");
        Click(Item(4, 0) + "/Button");
        Host.Play(0.1f);
        // Closing the tips before collecting keeps the tap on the live object from being blocked,
        // and the output must show no ad being played.
        Assert.True(U.removeADS);
        UI.CloseTips();
        Tap(Live[0]);
        Click("TopPanel/CollectButton");
        Assert.InRange(U.gold, 1f, 2f);
        Assert.DoesNotContain("showing ad 8", Out.ToString());
    }

    [Fact]
    public void BoolFuncAndConstValue()
    {
        Func<bool> t = BoolFunc.TRUE, f = BoolFunc.FALSE;
        Assert.True(BoolFunc.True());
        Assert.True(BoolFunc.True(t, t));
        Assert.False(BoolFunc.True(t, f));
        // When All or Any gets a leading bool, that value is the one every function is compared
        // against. So All(false, f, f) is true and Any(false, t) is false. With no functions, All
        // is true and Any is false.
        Assert.False(BoolFunc.All(t, f)());
        Assert.True(BoolFunc.All(false, f, f)());
        Assert.True(BoolFunc.All()());
        Assert.True(BoolFunc.Any(f, t)());
        Assert.False(BoolFunc.Any(false, t)());
        Assert.False(BoolFunc.Any()());
        Assert.False(BoolFunc.Not(t)());
        Assert.True(BoolFunc.Not(f, f)());
        Assert.False(BoolFunc.Not(f, t)());
        bool flag = false;
        // All keeps the delegate and evaluates it on each call, so a later change to flag changes
        // the result.
        Func<bool> all = BoolFunc.All(() => flag);
        Assert.False(all());
        flag = true;
        Assert.True(all());

        Assert.True(ConstValue.TRUE());
        Assert.False(ConstValue.FALSE());
        Assert.Equal((Vector3.zero, Vector3.one), (ConstValue.ZERO(), ConstValue.ONE()));
        Assert.Equal((Vector2.zero, Vector2.one), (ConstValue.ZERO2(), ConstValue.ONE2()));
        Assert.Equal(Quaternion.identity, ConstValue.IDENTITY());
        float[] frames = { ConstValue.TIME_FPS_1, ConstValue.TIME_FPS_2, ConstValue.TIME_FPS_5, ConstValue.TIME_FPS_10,
            ConstValue.TIME_FPS_16, ConstValue.TIME_FPS_24, ConstValue.TIME_FPS_30 };
        int[] fps = { 1, 2, 5, 10, 16, 24, 30 };
        for (int i = 0; i < fps.Length; i++)
        {
            // Each frame-time constant must equal one over its rate, to three decimal places.
            Assert.Equal(1f / fps[i], frames[i], 3);
        }
    }

    [Fact]
    public void FPSCounterMeasuresFramesPerSecond()
    {
        Scene.Reset();
        // One second of play is run first, so the counter measures frames at a steady rate from
        // the start.
        Host.Play(1);
        FPSCounter counter = new FPSCounter();
        Host.Frame();
        counter.Update();
        Assert.InRange(counter.fps, 59, 61);
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            counter.Update();
        }
        Assert.InRange(counter.fps, 59, 61);
    }

    [Fact]
    public void AutoHideHidesAfterItsTime()
    {
        Scene.Reset();
        GameObject hint = new GameObject("Hint");
        // The object is turned off before the component is added, so hideTime is set before it
        // turns on. It hides after one second and does so again when reactivated.
        hint.SetActive(false);
        hint.AddComponent<AutoHide>().hideTime = 1;
        hint.SetActive(true);
        Host.Play(0.9f);
        Assert.True(hint.activeSelf);
        Host.Play(0.2f);
        Assert.False(hint.activeSelf);
        hint.SetActive(true);
        Host.Play(1.1f);
        Assert.False(hint.activeSelf);
    }
}
