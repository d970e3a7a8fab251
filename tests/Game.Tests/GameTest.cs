// Shared base of the tests: a game on a new temporary data folder, played through the host API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static readonly string[] Kinds = { "GainItem", "BallItem", "BallItem", "ShopItem", "ShopItem" };
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Out = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Out);
    }

    protected static UserData U => UserData.instance;
    protected static UIMain UI => GameMain.uiMain;
    protected static WorldRoot World => GameMain.worldRoot;

    /// <summary>
    /// Starts the game in example/'s scene on this test's data folder and plays a second (the field
    /// appears). With edit, a first start makes the save, edit changes it (a hand-made save, the
    /// tutorial done), and the game starts again from it.
    /// </summary>
    protected void Start(Action<UserData> edit = null, int width = 1080, int height = 1920,
        SystemLanguage language = SystemLanguage.English, bool offline = false)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Start(Dir, width, height, language, offline);
        if (edit != null)
        {
            U.adoptTips = false;
            U.adoptTipsIndex = 2;
            edit(U);
            U.SaveAsync();
            Scene.Start(Dir, width, height, language, offline);
        }
        Host.Play(1);
    }

    /// <summary>Quit, then start again on the same data folder.</summary>
    protected void Restart()
    {
        Host.Quit();
        Scene.Start(Dir);
        Host.Play(1);
    }

    public void Dispose()
    {
        Scene.Reset();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        if (Directory.Exists(Dir))
        {
            Directory.Delete(Dir, true);
        }
        Assert.DoesNotContain("[exception]", Out.ToString());
    }

    protected static GameObject Find(string path)
    {
        GameObject go = Host.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    protected static string Text(string path) => Find(path).GetComponent<Text>().text;

    protected static void Click(string path) => Host.Click(Find(path));

    protected static void Tab(string name) => Click("TabBar/" + name);

    /// <summary>Path of item i of a bottom panel (0 gain, 1 balls, 2 prestige, 3 shop, 4 settings).</summary>
    protected static string Item(int panel, int i) =>
        UIMain.BOTTOM_PANEL_NAME[panel] + "/Scroll View/Viewport/Content/" + Kinds[panel] + "(Clone)[" + i + "]";

    protected static bool On(string path) => Find(path).GetComponent<Button>().interactable;

    protected static string Gold => UI._AssetsText.text;

    protected static string Collect => UI._CollectButText.text;

    protected static List<BlockBody> Live => World._squareParent.Where(b => b.gameObject.activeInHierarchy && !b._IsDie).ToList();

    protected static string HP(BlockBody b) => b._HPText.text;

    /// <summary>A tap: a touch begins at the block's (or the point's) screen position, then ends.</summary>
    protected static void Tap(Vector3 world)
    {
        Vector2 pos = Camera.main.WorldToScreenPoint(world);
        Host.SetTouches(new Touch(TouchPhase.Began, pos));
        Host.Frame();
        Host.SetTouches(new Touch(TouchPhase.Ended, pos));
        Host.Frame();
    }

    protected static void Tap(BlockBody b) => Tap(b.transform.position);

    /// <summary>Taps the live blocks until the field is cleared.</summary>
    protected static void ClearField()
    {
        int level = U.level;
        for (int n = 0; n < 500 && U.level == level; n++)
        {
            Tap(Live[0]);
        }
        Host.Play(1);
    }

    /// <summary>Gives gold as a hand-made amount and lets the panels see it.</summary>
    protected static void SetGold(float gold, int index = 0)
    {
        U.gold = gold;
        U.goldIndex = index;
        UI.UpdateTopPanelInfo();
        UI._BottomPanels[1].CheckBallItemButtonInfo();
        UI._BottomPanels[2].CheckBigBallItemButtonInfo();
    }

    /// <summary>The ball objects under a ball list of the world.</summary>
    protected static List<BallBody> Balls(GameObject list) =>
        Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).GetComponent<BallBody>()).ToList();
}
