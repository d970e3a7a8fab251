// The host's part: the scene that Unity would load for the game, built with the engine stand-in.
// Only the objects and fields that the game's code looks up or reads, named as the code finds them.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Scene
{
    // UI layout is given in the pixels of a 1080x1920 reference screen; k turns them into world
    // units (the canvas matches the screen width), halfH is half the screen height in those pixels.
    static float k;
    static float halfH;

    /// <summary>
    /// A fresh start: clears the game's statics and resets the engine stand-in, then sets the
    /// device (data folder, screen, language, network), builds and activates the scene and gives
    /// the app focus, as a phone does when it opens the app (before the first frame's Start).
    /// </summary>
    public static void Start(string dataDir, int width = 1080, int height = 1920,
        SystemLanguage language = SystemLanguage.English, bool offline = false)
    {
        Reset();
        Application.persistentDataPath = dataDir;
        Screen.width = width;
        Screen.height = height;
        Application.systemLanguage = language;
        Application.internetReachability = offline ? NetworkReachability.NotReachable
            : NetworkReachability.ReachableViaLocalAreaNetwork;
        Build();
        Host.Focus(true);
    }

    /// <summary>Clears the game's statics and resets the engine stand-in (Host.Reset).</summary>
    public static void Reset()
    {
        GameMain.instance = null;
        GameMain.worldRoot = null;
        GameMain.uiMain = null;
        GameMain.initActions.Clear();
        GameController.instance = null;
        UserData.instance = null;
        GameResInfo.instance = null;
        UnityADSClass.m_ADSPlaying = false;
        UnityADSClass.m_HaveADS = false;
        Host.Reset();
    }

    /// <summary>
    /// Registers the prefabs and builds the scene under an inactive root, then activates it (Awake
    /// and OnEnable in hierarchy order) and lifts its objects to the top of the hierarchy.
    /// </summary>
    public static void Build()
    {
        k = 10f * Screen.width / (1080f * Screen.height);
        halfH = 5f / k;
        GameObject root = new GameObject("Scene");
        root.SetActive(false);

        BuildPrefabs(root.transform);

        GameObject cam = Obj("Main Camera", root.transform);
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 5;

        GameObject gc = Obj("GameController", root.transform);
        GameController controller = gc.AddComponent<GameController>();
        controller.m_Purchaser = gc.AddComponent<Purchaser>();
        controller.m_AudioSource = gc.AddComponent<AudioSource>();
        controller.m_AudioSource.clip = new AudioClip("ButtonClick");

        Obj("UnityADSClass", root.transform).AddComponent<UnityADSClass>();

        BuildCanvas(root.transform);
        BuildWorld(root.transform);

        root.SetActive(true);
        Transform[] tops = new Transform[root.transform.childCount];
        for (int i = 0; i < tops.Length; i++)
        {
            tops[i] = root.transform.GetChild(i);
        }
        foreach (Transform t in tops)
        {
            t.SetParent(null);
        }
        UnityEngine.Object.Destroy(root);
    }

    // ---------------------------------------------------------------- prefabs

    static void BuildPrefabs(Transform holder)
    {
        // The block: root -> "BallSquare" (the BlockBody on layer 10) with its sprite and HP text.
        GameObject square = Obj("SuqareBody", holder);
        ParticleSystem boom = Obj("BoomEffect", square.transform).AddComponent<ParticleSystem>();
        GameObject ballSquare = Obj("BallSquare", square.transform);
        ballSquare.layer = 10;
        BlockBody block = ballSquare.AddComponent<BlockBody>();
        ballSquare.AddComponent<CircleCollider2D>().radius = 0.39f;
        block.m_BlockBody = block;
        GameObject sprite = Obj("Sprite", ballSquare.transform);
        sprite.transform.localScale = Vector3.one;
        block.m_SpriteRenderer = sprite.AddComponent<SpriteRenderer>();
        block.m_SpriteRenderer.sprite = Resources.Load<Sprite>("Textures/SquareImage");
        block._HPText = Obj("HPText", ballSquare.transform).AddComponent<TextMesh>();
        block._SquareBoomEffect = boom;
        block.m_ClickHitEffect = Obj("ClickHitEffect", ballSquare.transform).AddComponent<ParticleSystem>();
        block.m_ClickHitEffectHOT = Obj("ClickHitEffectHOT", ballSquare.transform).AddComponent<ParticleSystem>();
        block.m_StartColor = new Color(0.95f, 0.3f, 0.3f, 1);
        block.m_EndColor = new Color(0.3f, 0.9f, 0.4f, 1);
        block.m_FontStartColor = Color.white;
        block.m_TipsColor = new Color(1f, 0.85f, 0.2f, 1);
        Host.RegisterPrefab("Prefabs/SquarePrefabs/SuqareBody", square);

        Host.RegisterPrefab("Prefabs/BallBody/BallBody", Ball(holder, "BallBody", 0.15f, false));
        Host.RegisterPrefab("Prefabs/BallBody/BigBallBody", Ball(holder, "BigBallBody", 0.3f, true));

        // The bottom panel and its four item prefabs.
        GameObject panel = UI("BottomPanel", holder, 0, 0, 1080, 400);
        UIBottomPanel bottom = panel.AddComponent<UIBottomPanel>();
        GameObject scroll = UI("Scroll View", panel.transform, 0, 0, 1080, 400);
        scroll.AddComponent<ScrollRect>();
        GameObject viewport = UI("Viewport", scroll.transform, 0, 0, 1080, 400);
        UI("Content", viewport.transform, 0, 0, 1080, 400);
        bottom.m_YellowColor = new Color(1f, 0.78f, 0.1f, 1);
        bottom.m_ButtonDisColor = new Color(0.5f, 0.5f, 0.5f, 1);
        bottom._GainItem = Item(holder, "GainItem", false, true, false, false, true);
        bottom._BallAndPrestigeItem = Item(holder, "BallItem", true, true, true, false, true);
        bottom._ShopAndSettingItem = Item(holder, "ShopItem", false, false, false, true, false);
        GameObject partition = UI("PartitionItem", holder, 0, 0, 120, 400);
        UIPartitionItem part = partition.AddComponent<UIPartitionItem>();
        part.m_PartitionText = Label("Text", partition.transform, 0, 0);
        bottom._PartitionItem = part;
        Host.AsAsset(partition);
        Host.RegisterPrefab("Prefabs/UI/BottomPanel", panel);
    }

    static GameObject Ball(Transform holder, string name, float radius, bool big)
    {
        GameObject go = Obj(name, holder);
        BallBody ball = big ? go.AddComponent<BigBallBody>() : go.AddComponent<BallBody>();
        ball._Sprite = go.AddComponent<SpriteRenderer>();
        ball._RigidBody = go.AddComponent<Rigidbody2D>();
        ball._RigidBody.gravityScale = 0;
        ball._CCollider = go.AddComponent<CircleCollider2D>();
        ball._CCollider.radius = radius;
        // The prefab's speed: UIPerstigeTipsPanel leaves a new big ball at it.
        ball._Force = big ? 3.5f : 3f;
        return go;
    }

    /// <summary>
    /// An item of the bottom panels: name, icon, the button (held to buy: an EventTrigger calls the
    /// item's EventTirggerPointDown/Up) with its image and text; per kind the hidden level text,
    /// the damage or time text, the hidden free mask (balls) and the hidden language dropdown
    /// (settings).
    /// </summary>
    static UIBottomPanelItem Item(Transform holder, string name, bool level, bool damage, bool freeMask,
        bool dropdown, bool butImage)
    {
        GameObject go = UI(name, holder, 0, 0, 340, 400);
        UIBottomPanelItem item = go.AddComponent<UIBottomPanelItem>();
        Transform t = go.transform;
        item._Rect = (RectTransform)t;
        item._BackBackGround = Img("Background", t, 0, 0, 340, 400);
        item._ItemNameText = Label("Name", t, 0, 160);
        if (level)
        {
            item._ItemLevelText = Label("Level", t, 0, 120);
            item._ItemLevelText.gameObject.SetActive(false);
        }
        item._ItemImage = Img("Icon", t, 0, 40, 100, 100);
        if (damage)
        {
            item._ItemDamageText = Label("Damage", t, 0, -50);
        }
        GameObject but = UI("Button", t, 0, -140, 280, 90);
        item._ItemButton = but.AddComponent<Button>();
        Trigger(but, item, "EventTirggerPointDown", "EventTirggerPointUp");
        item._ItemButImage = Img("Image", but.transform, -90, 0, 80, 80);
        item._ItemButImage.gameObject.SetActive(butImage);
        item._ItemButText = Label("Text", but.transform, 20, 0);
        item._StartColor = new Color(1f, 0.55f, 0.2f, 1);
        if (freeMask)
        {
            item._FreeMask = UI("FreeMask", t, 0, 0, 340, 400);
            item._FreeText = Label("Text", item._FreeMask.transform, 0, 0);
            item._FreeMask.SetActive(false);
        }
        if (dropdown)
        {
            GameObject dd = UI("Dropdown", t, 0, -140, 280, 90);
            item._DropDown = dd.AddComponent<Dropdown>();
            item._DropDown.options.Add(new Dropdown.OptionData("Cn"));
            item._DropDown.options.Add(new Dropdown.OptionData("En"));
            dd.SetActive(false);
        }
        Host.AsAsset(go);
        return item;
    }

    // ---------------------------------------------------------------- the canvas

    static void BuildCanvas(Transform parent)
    {
        GameObject canvas = UI("Canvas", parent, 0, 0, 1080, 2 * halfH);
        UIMain ui = canvas.AddComponent<UIMain>();
        Transform c = canvas.transform;

        // Top panel: gold, level, the Collect button.
        GameObject top = UI("TopPanel", c, 0, halfH - 150, 1080, 300);
        Transform tt = top.transform;
        ui._TopPanelRect = (RectTransform)tt;
        ui._AssetsImage = Img("GoldImage", tt, -470, 90, 80, 80);
        ui._AssetsText = Label("GoldText", tt, -250, 90);
        ui._GoldTipsText = Label("GoldTips", tt, -250, 30);
        ui._GoldTipsText.gameObject.SetActive(false);
        ui._LevelText = Label("LevelText", tt, 0, -40);
        ui._LevelSlider = UI("LevelSlider", tt, 0, -100, 700, 30).AddComponent<Slider>();
        GameObject collect = UI("CollectButton", tt, 370, 60, 260, 140);
        ui._CollectButton = collect.AddComponent<Button>();
        Trigger(collect, ui, "EventTirggerPointDown", "EventTirggerPointUp");
        ui._CollectButText = Label("Text", collect.transform, 0, 0);

        // Centre panel: the 4x4 field between the four corner points.
        float yc = ((halfH - 300) + (-halfH + 520)) / 2;
        GameObject centre = UI("CenterPanel", c, 0, yc, 1080, 2 * halfH - 820);
        Transform ct = centre.transform;
        ui._CenterPanelBody = (RectTransform)ct;
        ui._ScreenCenter = UI("ScreenCenter", ct, 0, 0, 0, 0).transform;
        float fieldTop = halfH - 345 - yc;
        float fieldBottom = -halfH + 535 - yc;
        ui.pointDL = UI("PointDL", ct, -500, fieldBottom, 0, 0).transform;
        ui.pointDR = UI("PointDR", ct, 500, fieldBottom, 0, 0).transform;
        ui.pointUL = UI("PointUL", ct, -500, fieldTop, 0, 0).transform;
        ui.pointUR = UI("PointUR", ct, 500, fieldTop, 0, 0).transform;

        // Bottom panel: "BottomPanel/Content" holds the five panels, the tab bar opens them.
        GameObject bottom = UI("BottomPanel", c, 0, -halfH + 260, 1080, 520);
        Transform bt = bottom.transform;
        ui._BottomPanelBody = (RectTransform)bt;
        UI("Content", bt, 0, 40, 1080, 400);
        GameObject tabs = UI("TabBar", bt, 0, -200, 1080, 120);
        tabs.AddComponent<ToggleGroup>();
        UIBottomToggle bar = tabs.AddComponent<UIBottomToggle>();
        bar._StartColor = Color.white;
        bar._TargetColor = new Color(0.6f, 0.6f, 0.6f, 1);
        ui._BottomToggle = bar;
        string[] tabNames = { "Gain", "Balls", "Prestige", "Shop", "Setting" };
        for (int i = 0; i < tabNames.Length; i++)
        {
            GameObject tab = UI(tabNames[i], tabs.transform, -432 + 216 * i, 0, 216, 120);
            Toggle toggle = tab.AddComponent<Toggle>();
            GameObject back = UI("Background", tab.transform, 0, 0, 216, 120);
            Label("Label", back.transform, 0, 0);
            if (i == 4)
            {
                Img("SettingImage", tab.transform, 0, 0, 80, 80);
            }
            toggle.group = tabs.GetComponent<ToggleGroup>();
            toggle.isOn = i == 1;
        }
        ui._GameGoldPanel = UI("GameGoldPanel", bt, 380, 220, 300, 70);
        ui._GameGoldText = Label("Text", ui._GameGoldPanel.transform, 0, 0);
        ui._GameGoldPanel.SetActive(false);

        // The tutorial pointer and its masks (shown by the game while the tutorial runs).
        // The pointer is a sprite, so that show prints where it points.
        ui.m_Tips = UI("Tips", c, 0, 0, 120, 120).transform;
        ui.m_Tips.gameObject.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/UI/Finger");
        ui.m_Tips.gameObject.SetActive(false);
        ui.m_TopMask = Img("TopMask", c, 0, halfH - 150, 1080, 300).gameObject;
        ui.m_BottomMask = Img("BottomMask", c, 0, -halfH + 260, 1080, 520).gameObject;
        ui.m_ButtonMask = Img("ButtonMask", c, 0, -halfH + 300, 1080, 400).gameObject;
        ui.m_TopMask.SetActive(false);
        ui.m_BottomMask.SetActive(false);
        ui.m_ButtonMask.SetActive(false);
        ui.m_ButtonPos = UI("ButtonPos", c, 0, -halfH + 160, 0, 0);

        // The developer panel (UIMain keeps it hidden) and the FPS text (hidden unless m_ShowFPS).
        GameObject dev = UI("DeveloperPanel", c, 0, 0, 600, 300);
        ui.m_DeveloperModePanel = (RectTransform)dev.transform;
        ui.m_TimeScaleButton = Btn("TimeScaleButton", dev.transform, -200, 0);
        ui.m_AddGoldButton = Btn("AddGoldButton", dev.transform, 0, 0);
        ui.m_AddLevelButton = Btn("AddLevelButton", dev.transform, 200, 0);
        ui.m_FPSPanle = Label("FPSText", c, -400, halfH - 20);

        // The EU agreement (privacy) panel: its button hides it.
        GameObject eu = UI("EUAgreement", c, 0, 0, 900, 900);
        Button euOk = Btn("OKButton", eu.transform, 0, -300);
        euOk.onClick.AddListener(() => eu.SetActive(false));
        eu.SetActive(false);
        ui.EUAgreement = eu;

        // Earnings while away, or a timewarp from the shop.
        GameObject mask = UI("CollectMask", c, 0, 0, 1080, 2 * halfH);
        UICollectMaskPanel collectMask = mask.AddComponent<UICollectMaskPanel>();
        collectMask._WelcomeText = Label("WelcomeText", mask.transform, 0, 250);
        collectMask._GoldText = Label("GoldText", mask.transform, 0, 80);
        collectMask._CollectButton = Btn("CollectButton", mask.transform, -220, -200);
        collectMask._DoubleGoldButton = Btn("DoubleButton", mask.transform, 220, -200);
        mask.SetActive(false);
        ui._CollectMask = collectMask;

        // The rating prompt with its five stars.
        GameObject rate = UI("EvaluatePanel", c, 0, 0, 900, 900);
        Transform rt = rate.transform;
        UIEvaluatePanel evaluate = rate.AddComponent<UIEvaluatePanel>();
        evaluate.m_AssetText = Label("TitleText", rt, 0, 350);
        evaluate.m_ContentText = Label("ContentText", rt, 0, 150);
        evaluate.m_Text_StarsImage = Img("StarsImage", rt, -100, 60, 60, 60);
        evaluate.m_Text_DiamondImage = Img("DiamondImage", rt, 100, 60, 60, 60);
        evaluate.m_CloseBut = Btn("CloseButton", rt, 400, 400);
        evaluate.m_NextTimeBut = Btn("NextTimeButton", rt, -200, -300);
        evaluate.m_NextTimeBut_Text = Label("Text", evaluate.m_NextTimeBut.transform, 0, 0);
        evaluate.m_ContinueBut = Btn("ContinueButton", rt, 200, -300);
        evaluate.m_ContinueBut_Text = Label("Text", evaluate.m_ContinueBut.transform, 0, 0);
        GameObject stars = UI("Stars", rt, 0, -100, 750, 150);
        evaluate.m_StarsArray = new UIEvaluateStarsButton[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject star = UI("Star" + (i + 1), stars.transform, -300 + 150 * i, 0, 140, 140);
            UIEvaluateStarsButton sb = star.AddComponent<UIEvaluateStarsButton>();
            sb.m_Rect = (RectTransform)star.transform;
            sb.m_StarsButton = star.AddComponent<Button>();
            sb.m_StarsMask = Img("Mask", star.transform, 0, 0, 140, 140).gameObject;
            sb.m_StarsMask.SetActive(false);
            evaluate.m_StarsArray[i] = sb;
        }
        evaluate.m_Finger = (RectTransform)Img("Finger", rt, 300, -200, 100, 100).transform;
        rate.SetActive(false);
        ui._EvaluatePanel = rate;

        // The prestige confirmation.
        GameObject prestige = UI("PrestigeTips", c, 0, 0, 900, 700);
        Transform pt = prestige.transform;
        UIPerstigeTipsPanel tips = prestige.AddComponent<UIPerstigeTipsPanel>();
        tips.m_TitleText = Label("TitleText", pt, 0, 250);
        tips.m_CenterText = Label("CenterText", pt, 0, 50);
        tips.m_ContinueButton = Btn("ContinueButton", pt, -200, -250);
        tips.m_ContinueButText = Label("Text", tips.m_ContinueButton.transform, 0, 0);
        tips.m_CancelButton = Btn("CancelButton", pt, 200, -250);
        tips.m_CancelButText = Label("Text", tips.m_CancelButton.transform, 0, 0);
        prestige.SetActive(false);
        ui._PerstigeTipsPanel = tips;
    }

    // ---------------------------------------------------------------- the world

    static void BuildWorld(Transform parent)
    {
        GameObject world = Obj("WorldRoot", parent);
        WorldRoot wr = world.AddComponent<WorldRoot>();
        Obj("SquarList", world.transform);
        Obj("BallList", world.transform);
        Obj("_BigBallList", world.transform);
        wr.m_GoldEffectObj = Obj("GoldEffects", world.transform).transform;

        // The gold coin: flies along a Bezier curve, or falls when its body is simulated.
        GameObject coin = Obj("GoldCoin", parent);
        BezierBase bezier = coin.AddComponent<BezierBase>();
        bezier._Rig2D = coin.AddComponent<Rigidbody2D>();
        bezier._Rig2D.simulated = false;
        coin.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/UI/GoldCoin");
        bezier.m_Trail = Obj("Trail", coin.transform);
        wr.m_GoldEffectPrefab = bezier;
        Host.AsAsset(coin);

        // Four walls around the field; SelfAdaption sizes each collider from its RectTransform.
        float xl = -500 * k, xr = 500 * k;
        float yb = (-halfH + 535) * k, yt = (halfH - 345) * k;
        float w = 1f, ym = (yb + yt) / 2, xm = (xl + xr) / 2;
        GameObject walls = Obj("Walls", parent);
        Wall(walls.transform, "Left", xl - w / 2, ym, w, yt - yb + 2 * w);
        Wall(walls.transform, "Right", xr + w / 2, ym, w, yt - yb + 2 * w);
        Wall(walls.transform, "Top", xm, yt + w / 2, xr - xl + 2 * w, w);
        Wall(walls.transform, "Bottom", xm, yb - w / 2, xr - xl + 2 * w, w);
    }

    static void Wall(Transform parent, string name, float x, float y, float w, float h)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<SelfAdaption>();
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>A UI object: x, y in reference pixels from the parent, size in UI pixels.</summary>
    static GameObject UI(string name, Transform parent, float x, float y, float w, float h)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x * k, y * k, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y)
    {
        return UI(name, parent, x, y, 300, 80).AddComponent<Text>();
    }

    static Image Img(string name, Transform parent, float x, float y, float w, float h)
    {
        return UI(name, parent, x, y, w, h).AddComponent<Image>();
    }

    static Button Btn(string name, Transform parent, float x, float y)
    {
        return UI(name, parent, x, y, 260, 100).AddComponent<Button>();
    }

    static void Trigger(GameObject go, Component target, string down, string up)
    {
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown, target = target, method = down });
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp, target = target, method = up });
    }
}
