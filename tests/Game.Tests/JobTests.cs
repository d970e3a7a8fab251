// One test for each job of the game, played from the start of example/'s scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test builds a new game through GameTest.Start on its own temporary folder, drives it with
/// taps, clicks and Host.Play time steps, and checks texts, object paths and UserData fields; U, UI
/// and World are static, and GameTest's assembly attribute turns off parallel runs.
/// </summary>
public class JobTests : GameTest
{
    const string CollectButton = "TopPanel/CollectButton";

    /// <summary>
    /// Both vectors are compared as Vector2, so only x and y must agree, within 0.01 world units.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector2.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);

    /// <summary>
    /// Runs once per language; the three strings are the Collect label with nothing pending, the
    /// Balls tab label and the name of ball item 0, all in the starting language.
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.English, "Collect\n0", "Balls", "Tap")]
    [InlineData(SystemLanguage.ChineseSimplified, "收集\n0", "球", "点击")]
    public void NewGame(SystemLanguage language, string collect, string ballsTab, string tap)
    {
        Start(language: language);
        Assert.Equal("1 Level", UI._LevelText.text);
        Assert.Equal("0", Gold);
        Assert.Equal(collect, Collect);
        Assert.Equal(2, Live.Count);
        // Exactly one of the two starting blocks shows "Tap Here" in place of its HP; the other
        // starts at 10 HP, and the tips pointer sits 0.25 right of and 0.3 below the tip block.
        BlockBody tip = Assert.Single(Live, b => HP(b) == "Tap Here");
        Assert.Equal("10", HP(Live.Single(b => b != tip)));
        Assert.True(UI.m_Tips.gameObject.activeInHierarchy);
        Near(tip.transform.position + new Vector3(0.25f, -0.3f), UI.m_Tips.position);
        Assert.Equal(ballsTab, Text("TabBar/Balls/Background/Label"));
        // Item 25 exists and item 26 does not, so the balls panel lists exactly 26 items, numbered
        // 0 to 25.
        Assert.NotNull(Host.Find(Item(1, 25)));
        Assert.Null(Host.Find(Item(1, 26)));
        Assert.Equal(tap, Text(Item(1, 0) + "/Name"));
        Assert.Equal("Level1", Text(Item(1, 0) + "/Level"));
        Assert.True(Find(Item(1, 1) + "/FreeMask").activeInHierarchy);
        Assert.Equal("Tap Here", Text(Item(1, 1) + "/FreeMask/Text"));
    }

    [Fact]
    public void TapHitsTheBlockUnderTheFinger()
    {
        Start();
        BlockBody block = Live.Single(b => HP(b) == "10");
        // One tap on the 10 HP block takes 1 HP and adds 1 to the pending Collect amount; two
        // seconds later the tips pointer is 0.5 right of and 0.5 below the Collect button.
        Tap(block);
        Assert.Equal("9", HP(block));
        Assert.Equal("Collect\n1", Collect);
        Host.Play(2);
        Near(UI._CollectButton.transform.position + new Vector3(0.5f, -0.5f), UI.m_Tips.position);

        string[] before = Live.Select(HP).ToArray();
        // Tapping where an inactive block sits hits nothing: every live HP and the pending amount
        // stay the same.
        Tap(World._squareParent.First(b => !b.gameObject.activeInHierarchy));
        Assert.Equal(before, Live.Select(HP).ToArray());
        Assert.Equal("Collect\n1", Collect);

        // Two fingers down, the first lifted: the second keeps hitting where it touched.
        Vector2 empty = Camera.main.WorldToScreenPoint(World._squareParent.First(b => !b.gameObject.activeInHierarchy).transform.position);
        Vector2 pos = Camera.main.WorldToScreenPoint(block.transform.position);
        Host.SetTouches(new Touch(TouchPhase.Began, empty, 0), new Touch(TouchPhase.Began, pos, 1));
        Host.Frame();
        Host.SetTouches(new Touch(TouchPhase.Ended, empty, 0), new Touch(TouchPhase.Stationary, pos, 1));
        Host.Frame();
        string hp = HP(block);
        // Twenty frames with only the second finger held must lower the block's HP below its value
        // after the first finger lifted, so a held touch keeps hitting.
        for (int frame = 0; frame < 20; frame++)
        {
            Host.SetTouches(new Touch(TouchPhase.Stationary, pos, 1));
            Host.Frame();
        }
        Assert.True(int.Parse(HP(block)) < int.Parse(hp), "held finger stopped hitting at " + HP(block));
    }

    [Fact]
    public void ClearingTheFieldRaisesTheLevel()
    {
        Start();
        U.currentBallDamage[0] = 100; // a strong tap: one tap a block
        // ClearField taps the first live block until the level changes; level 2 then has three
        // blocks of 15 HP, and prestige item 0 is not yet interactable.
        ClearField();
        Assert.Equal("2 Level", UI._LevelText.text);
        Assert.Equal(3, Live.Count);
        Assert.All(Live, b => Assert.Equal("15", HP(b)));
        Assert.False(On(Item(2, 0) + "/Button"));

        // Jumping the saved level to 9 and clearing once more reaches level 10, where the prestige
        // button is interactable.
        U.level = 9;
        ClearField();
        Assert.Equal("10 Level", UI._LevelText.text);
        Assert.True(On(Item(2, 0) + "/Button"));
    }

    [Fact]
    public void CollectBanksThePendingGold()
    {
        Start();
        Tap(Live[0]);
        Click(CollectButton);
        // Collect adds the pending 1 to U.gold at once; the gold text is checked after 3.5 played
        // seconds, when the tips pointer sits 0.5 left of and 0.5 above ball item 1's button.
        Assert.Equal(1, U.gold);
        Host.Play(3.5f);
        Assert.Equal("1", Gold);
        Near(Find(Item(1, 1) + "/Button").transform.position + new Vector3(-0.5f, 0.5f), UI.m_Tips.position);

        UI.CloseTips();
        // A collect with nothing pending logs no "showing ad 8"; after two more taps (2 pending)
        // it does, the button turns off, and GoldTips shows the 2 while a gold effect plays.
        Click(CollectButton);
        Host.Play(0.5f);
        Assert.DoesNotContain("showing ad 8", Out.ToString());
        Tap(Live[0]);
        Tap(Live[0]);
        Click(CollectButton);
        Host.Play(0.5f);
        Assert.Contains("showing ad 8", Out.ToString());
        Assert.False(On(CollectButton));
        Assert.Equal("2", Text("TopPanel/GoldTips"));
        Assert.Contains(World.m_GoldEffectList, c => c.gameObject.activeSelf);
        // Three seconds later 1 + 2 gives the gold text 3, the pending amount is back to 0 and the
        // button is on again.
        Host.Play(3);
        Assert.Equal("3", Gold);
        Assert.Equal("Collect\n0", Collect);
        Assert.True(On(CollectButton));
    }

    [Fact]
    public void BuyingABallPutsItInPlay()
    {
        Start();
        Tap(Live[0]);
        Click(CollectButton);
        Host.Play(3.5f);
        // With 1 gold, ball item 2's button is off; buying item 1 spends the 1, ends the tips and
        // puts exactly one ball in the world's ball list.
        Assert.False(On(Item(1, 2) + "/Button"));
        Click(Item(1, 1) + "/Button");
        Assert.Equal("0", Gold);
        Assert.False(U.adoptTips);
        Assert.False(UI.m_Tips.gameObject.activeSelf);
        BallBody ball = Assert.Single(Balls(World._BallList));
        Vector3 low = UI.pointDL.position, high = UI.pointUR.position;
        // Plays half a second at a time, up to 120 steps (60 seconds), until something is pending;
        // each step the ball must lie strictly between the corners pointDL and pointUR and keep a
        // speed of 3.1 to two decimals.
        for (int i = 0; i < 120 && Collect == "Collect\n0"; i++)
        {
            Host.Play(0.5f);
            Vector3 p = ball.transform.position;
            Assert.True(p.x > low.x && p.x < high.x && p.y > low.y && p.y < high.y, "ball out of the field at " + p);
            Assert.Equal(3.1f, ball._RigidBody.velocity.magnitude, 2);
        }
        Assert.NotEqual("Collect\n0", Collect);
    }

    [Fact]
    public void LevellingTheTapAndABall()
    {
        Start(u => u.unlockBall[1] = false);
        SetGold(100);
        Click(Item(1, 0) + "/Button");
        Assert.Equal("Level2", Text(Item(1, 0) + "/Level"));
        Assert.Equal("2", Text(Item(1, 0) + "/Damage"));
        // Each level multiplies the tap cost by 1.15, so level 2's next cost is 11.45 × 1.15 ≈
        // 13.17; the gold text drops from 100 to 89, and the next tap takes the new damage of 2
        // off the block.
        Assert.Equal(11.45f * 1.15f, U.currentBallCost[0], 3);
        Assert.Equal("89", Gold);
        BlockBody block = Live.First();
        string hp = HP(block);
        Tap(block);
        Assert.Equal((int.Parse(hp) - 2).ToString(), HP(block));

        Click(Item(1, 1) + "/Button");
        Assert.Equal("Level2", Text(Item(1, 1) + "/Level"));
        Assert.Equal(2, World._CurrentBallList[1]._Damage);
        // Ball 1 at level 2 hits for 2, its next cost is 1.15 and its FreeMask is hidden.
        Assert.Equal(1.15f, U.currentBallCost[1], 3);
        Assert.False(Find(Item(1, 1) + "/FreeMask").activeSelf);

        // A press held for half a second, then released, buys one more level: Level3, with the
        // cost multiplied by 1.15 again to 1.15².
        GameObject button = Find(Item(1, 1) + "/Button");
        Host.PointerDown(button);
        Host.Play(0.5f);
        Host.PointerUp(button);
        Host.Frame();
        Assert.Equal("Level3", Text(Item(1, 1) + "/Level"));
        Assert.Equal(1.15f * 1.15f, U.currentBallCost[1], 3);

        Host.PointerDown(button); // a longer hold still buys once
        Host.Play(2);
        Host.PointerUp(button);
        Host.Frame();
        Assert.Equal("Level4", Text(Item(1, 1) + "/Level"));
    }

    [Fact]
    public void BoostsFromAds()
    {
        // Starts with 51 gold; after boost items 0 and 2 are clicked, ads 4 and 6 are logged and
        // the tap damage reads 6 in yellow.
        Start(u => u.gold = 51);
        Tab("Gain");
        Click(Item(0, 0) + "/Button");
        Host.Play(0.2f);
        Click(Item(0, 2) + "/Button");
        Host.Play(0.2f);
        Assert.Contains("showing ad 4", Out.ToString());
        Assert.Contains("showing ad 6", Out.ToString());
        Text tapDamage = Find(Item(1, 0) + "/Damage").GetComponent<Text>();
        Assert.Equal("6", tapDamage.text);
        Assert.Equal(Color.yellow, tapDamage.color);
        BlockBody block = Live.First(b => HP(b) == "10");
        Tap(block);
        // The boosted tap takes 6 off the 10 HP block, leaving 4, and adds 12 pending, twice the
        // damage dealt.
        Assert.Equal("4", HP(block));
        Assert.Equal("Collect\n12", Collect);

        Tab("Balls");
        Click(Item(1, 1) + "/Button");
        BallBody ball = World._CurrentBallList[1];
        Tab("Gain");
        Click(Item(0, 1) + "/Button");
        Host.Play(0.2f);
        // Boost item 1 doubles the new ball's speed from 3.1 to 6.2.
        Assert.Equal(6.2f, ball._RigidBody.velocity.magnitude, 2);

        Host.Play(2);
        Assert.Equal("Extend", Text(Item(0, 0) + "/Button/Text"));
        string before = Text(Item(0, 1) + "/Damage");
        Host.Play(1);
        // "Time:0:2:" is nine characters, so Substring(9) is the seconds: a reading of Time:0:2:58
        // must become Time:0:2:57 one played second later.
        Assert.Matches("^Time:0:2:5[0-9]$", before);
        Assert.Equal("Time:0:2:" + (int.Parse(before.Substring(9)) - 1), Text(Item(0, 1) + "/Damage"));

        U.tapXSixTime = U.speedDoubleTime = U.revenueDoubleTime = 2; // as if minutes had passed
        // Three seconds after the timers are forced to 2, every boost item offers "Boost" again
        // and each effect is undone: tap damage 1 in white, ball speed 3.1, temporaryMultiple 0.
        Host.Play(3);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("Boost", Text(Item(0, i) + "/Button/Text"));
        }
        Assert.Equal("Time:0:1:0", Text(Item(0, 0) + "/Damage"));
        Assert.Equal("1", tapDamage.text);
        Assert.Equal(Color.white, tapDamage.color);
        Assert.Equal(3.1f, ball._RigidBody.velocity.magnitude, 2);
        Assert.Equal(0, U.temporaryMultiple);
    }

    [Fact]
    public void ShopPacksMultipliersAndTimewarps()
    {
        Start(u =>
        {
            u.gameGold = 120;
            u.currentBallDamage[0] = 600;
            u.currentSquareHP = 2;
            u.currentSquareHPIndex = 1;
        });
        Tab("Shop");
        Assert.Equal("120G", Text("GameGoldPanel/Text"));
        // Shop item 0 logs "purchase failed", item 8 leaves 120G, and item 7 takes 100G and sets
        // currentMultiple to 1; a tap then adds 1.2K pending for 600 damage.
        Click(Item(3, 0) + "/Button");
        Host.Play(0.2f);
        Assert.Contains("purchase failed", Out.ToString());
        Click(Item(3, 8) + "/Button");
        Assert.Equal("120G", Text("GameGoldPanel/Text"));
        Click(Item(3, 7) + "/Button");
        Assert.Equal("20G", Text("GameGoldPanel/Text"));
        Assert.Equal(1, U.currentMultiple);
        Tap(Live[0]);
        Assert.Equal("Collect\n1.2K", Collect);

        // Before any ball is bought, item 11 spends nothing and opens no CollectMask; with ball 1
        // bought, the same click spends the last 20G and opens the mask.
        Click(Item(3, 11) + "/Button");
        Assert.Equal("20G", Text("GameGoldPanel/Text"));
        Assert.False(UI._CollectMask.gameObject.activeSelf);

        SetGold(1);
        Tab("Balls");
        Click(Item(1, 1) + "/Button");
        Tab("Shop");
        Click(Item(3, 11) + "/Button");
        Assert.Equal("0G", Text("GameGoldPanel/Text"));
        Assert.True(UI._CollectMask.gameObject.activeSelf);
        Assert.Equal("After 4Hour \nyou have earned:", Text("CollectMask/WelcomeText"));
        Assert.False(Find("CollectMask/CollectButton").activeSelf);
        // The mask hides its Collect button, shows 28.8K (over the 4 hours it names, 2 per second)
        // after 3.1 seconds, and closes by itself with that amount banked as gold.
        Host.Play(3.1f);
        Assert.Equal("28.8K", Text("CollectMask/GoldText"));
        Host.Play(3);
        Assert.False(UI._CollectMask.gameObject.activeSelf);
        Assert.Equal("28.8K", Gold);
    }

    [Fact]
    public void Settings()
    {
        Start();
        Tab("Setting");
        Click(Item(4, 0) + "/Button");
        Host.Play(0.2f);
        // Item 0 is clicked, yet removeADS stays false.
        Assert.False(U.removeADS);

        Assert.Equal("3/3  ", Text(Item(4, 1) + "/Button/Text"));
        // Three clicks use up the "3/3" offer: ad 7 is logged, 12G arrive and the button turns off
        // with a 12-hour countdown; 12:0:0 or 11:59:59 is accepted in case a second ticks.
        for (int i = 0; i < 3; i++)
        {
            Click(Item(4, 1) + "/Button");
            Host.Play(0.2f);
        }
        Assert.Contains("showing ad 7", Out.ToString());
        Assert.Equal("12G", Text("GameGoldPanel/Text"));
        Assert.False(On(Item(4, 1) + "/Button"));
        Assert.Matches("^(12:0:0|11:59:59) $", Text(Item(4, 1) + "/Button/Text"));

        // Splitting on "[sound]" gives one more piece than there are logged sounds, so an
        // unchanged length after the item 4 click means no sound played once item 3 reads "Open".
        int sounds = Out.ToString().Split("[sound]").Length;
        Click(Item(4, 3) + "/Button");
        Assert.Equal("Open", Text(Item(4, 3) + "/Button/Text"));
        Click(Item(4, 4) + "/Button");
        Assert.Equal(sounds, Out.ToString().Split("[sound]").Length);
        Assert.True(UI.EUAgreement.activeSelf);
        Click("EUAgreement/OKButton");
        Assert.False(UI.EUAgreement.activeSelf);

        // Language 0 relabels the UI in Chinese at once, the choice survives Restart, and 1
        // switches back to English.
        Find(Item(4, 2) + "/Dropdown").GetComponent<Dropdown>().value = 0;
        Assert.Equal("收集\n0", Collect);
        Assert.Equal("球", Text("TabBar/Balls/Background/Label"));
        Assert.Equal("语言", Text(Item(4, 2) + "/Name"));
        Restart();
        Assert.Equal("收集\n0", Collect);
        Assert.Equal("点击", Text(Item(1, 0) + "/Name"));
        Dropdown language = Find(Item(4, 2) + "/Dropdown").GetComponent<Dropdown>();
        Assert.Equal(0, language.value);
        language.value = 1;
        Assert.Equal("Collect\n0", Collect);
        Assert.Equal("Tap", Text(Item(1, 0) + "/Name"));
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void EarningsWhileAway(bool restart, bool twice)
    {
        // Only the rows (false, false) and (true, true) run: the first loses and regains focus,
        // the second quits and starts again from the save.
        Start(u => u.unlockBall[1] = false);
        if (restart)
        {
            Host.Quit();
        }
        else
        {
            Host.Focus(false);
        }
        // Backdates U.version by 10 seconds, written with the invariant culture GameTest.Start
        // set; the earnings for that absence must come to between 20 and 22.1.
        U.version = DateTime.Now.AddSeconds(-10).ToString();
        if (restart)
        {
            U.SaveAsync();
            Scene.Start(Dir);
        }
        else
        {
            Host.Focus(true);
        }
        float away = U._TotalDamage;
        Assert.InRange(away, 20f, 22.1f);
        Assert.True(UI._CollectMask.gameObject.activeSelf);
        Host.Play(3.2f);
        Assert.Equal("Welcome Back\nYou Get:", Text("CollectMask/WelcomeText"));
        Assert.Equal(away.ToString("0"), Text("CollectMask/GoldText"));
        // Collect logs ad 2 and banks the amount once; Double logs ad 3 and banks it twice.
        Click(twice ? "CollectMask/DoubleButton" : "CollectMask/CollectButton");
        Host.Play(2);
        Assert.Contains("showing ad " + (twice ? 3 : 2), Out.ToString());
        Assert.False(UI._CollectMask.gameObject.activeSelf);
        Assert.Equal((twice ? 2 : 1) * away, U.gold, 3);
    }

    [Theory]
    [InlineData(false, "Star5 ContinueButton", 20)]
    [InlineData(false, "Star5 NextTimeButton", 0)]
    [InlineData(false, "Star3", 0)]
    [InlineData(false, "CloseButton", 0)]
    [InlineData(true, "", 0)]
    public void RatingPrompt(bool offline, string clicks, int diamonds)
    {
        Start(u => u.level = 6, offline: offline);
        Host.Play(2.5f);
        // At level 6 the rating panel is showing 2.5 seconds in, unless the game is offline.
        Assert.Equal(!offline, UI._EvaluatePanel.activeSelf);
        foreach (string click in clicks.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            Assert.Equal("Rate Us", Text("EvaluatePanel/TitleText"));
            Click("EvaluatePanel/" + (click.StartsWith("Star") ? "Stars/" : "") + click);
            // The Continue button shows only while the last click was Star5.
            Assert.Equal(click == "Star5", Find("EvaluatePanel/ContinueButton").activeInHierarchy);
        }
        // Every row but a lone Star3 has the panel closed here (offline never opened it); 2.1
        // seconds later it is closed in all rows, and only Star5 then Continue gives 20 G and logs
        // the store link.
        Assert.Equal(clicks != "Star3", !UI._EvaluatePanel.activeSelf);
        Host.Play(2.1f);
        Assert.False(UI._EvaluatePanel.activeSelf);
        Assert.Equal(diamonds, U.gameGold);
        Assert.Equal(diamonds > 0, Out.ToString().Contains("[browser] https://play.google.com/store/apps/details?id="));
    }

    [Fact]
    public void PrestigeStartsANewRunWithABigBall()
    {
        Start(u => { u.level = 10; u.gameGold = 30; u.gold = 500; u.unlockBall[1] = false; });
        Tab("Prestige");
        string button = Item(2, 0) + "/Button";
        // The first prestige click only opens a warning; Cancel closes it and the level stays 10.
        Click(button);
        Assert.True(UI._PerstigeTipsPanel.gameObject.activeSelf);
        Assert.Equal("Warning", Text("PrestigeTips/TitleText"));
        Click("PrestigeTips/CancelButton");
        Assert.False(UI._PerstigeTipsPanel.gameObject.activeSelf);
        Assert.Equal("10 Level", UI._LevelText.text);

        Click(button);
        // Continue starts the run over with one big ball at 3.5; it is stopped on a dead block's
        // place, and a second later the level is 1, gold 0, the 30 G kept and no balls left.
        Click("PrestigeTips/ContinueButton");
        Host.Frame();
        BallBody big = Assert.Single(Balls(World._BigBallList));
        Assert.Equal(3.5f, big._RigidBody.velocity.magnitude, 2);
        big._RigidBody.velocity = Vector2.zero;
        big.transform.position = World._squareParent.First(b => b._IsDie).transform.position;
        Host.Play(1);
        Assert.False(UI._PerstigeTipsPanel.gameObject.activeSelf);
        Assert.Equal("1 Level", UI._LevelText.text);
        Assert.Equal("0", Gold);
        Assert.Equal("30G", Text("GameGoldPanel/Text"));
        Assert.Empty(Balls(World._BallList));

        // With the new gold, prestige item 0 goes to Level2, the gold text reads 4.0K and the big
        // ball's damage is 100.
        SetGold(5, 1);
        Click(button);
        Assert.Equal("Level2", Text(Item(2, 0) + "/Level"));
        Assert.Equal("4.0K", Gold);
        Assert.Equal(100, big._Damage);

        // The big ball runs into one block; the other, 1.1 from it, takes splash damage.
        BlockBody hit = Live[0], near = Live[1];
        // The ball starts 0.6 left of hit, moving right at 3.5, and one frame kills hit; moving
        // near's parent moves near too, as a world position is the parent's plus the local one.
        big.transform.position = hit.transform.position + new Vector3(-0.6f, 0);
        big._RigidBody.velocity = new Vector2(3.5f, 0);
        near.transform.parent.position = hit.transform.position + new Vector3(-0.69f, 1.1f);
        Host.Frame();
        Assert.True(hit._IsDie);
        // near must lose HP without dying.
        Assert.InRange(near._CurrentHP, 1f, 9f);
    }

    [Fact]
    public void SaveAndRestore()
    {
        // The edit sets level 3, a 500 damage tap, 123 gold and 45 G; a tap, boost item 1 and the
        // sound switch (item 3) then change the state that Restart must bring back.
        Start(u =>
        {
            u.level = 3;
            u.currentSquareHP = 2;
            u.currentSquareHPIndex = 1;
            u.currentBallDamage[0] = 500;
            u.unlockBall[1] = false;
            u.gold = 123;
            u.gameGold = 45;
        });
        Tap(Live[0]);
        Tab("Gain");
        Click(Item(0, 1) + "/Button");
        Host.Play(0.2f);
        Tab("Setting");
        Click(Item(4, 3) + "/Button");
        // Sorting the HP texts makes the check independent of block order; the tapped block went
        // from 2.0K to 1.5K, 500 less.
        string[] hps = Live.Select(HP).OrderBy(s => s).ToArray();
        Assert.Equal(new[] { "1.5K", "2.0K", "2.0K", "2.0K", "2.0K" }, hps);

        Restart();
        Assert.Equal("3 Level", UI._LevelText.text);
        Assert.Equal("123", Gold);
        Assert.Equal("45G", UI._GameGoldText.text);
        Assert.Equal(hps, Live.Select(HP).OrderBy(s => s).ToArray());
        Assert.Equal("Open", Text(Item(4, 3) + "/Button/Text"));
        Assert.Equal("Extend", Text(Item(0, 1) + "/Button/Text"));
        // After Restart the boost still runs: three seconds in, its timer reads Time:0:2:5
        // followed by a digit.
        Host.Play(3);
        Assert.StartsWith("Time:0:2:5", Text(Item(0, 1) + "/Damage"));
        BallBody ball = Assert.Single(Balls(World._BallList));
        Assert.Equal(3.1f, ball._RigidBody.velocity.magnitude, 2);
    }

    [Theory]
    [InlineData(1125, 2436, true)]
    [InlineData(1080, 1920, false)]
    public void TallScreenLayout(int width, int height, bool tall)
    {
        Start(width: width, height: height);
        // The 1125×2436 screen (ratio about 2.17) gets the tall layout: top panel 400 high and
        // moved down 50, bottom panel 570; 1080×1920 (about 1.78) keeps 300, 0 and 520.
        Assert.Equal(tall ? 400 : 300, UI._TopPanelRect.sizeDelta.y);
        Assert.Equal(tall ? -50 : 0, UI._TopPanelRect.anchoredPosition.y);
        Assert.Equal(tall ? 570 : 520, UI._BottomPanelBody.sizeDelta.y);
    }
}
