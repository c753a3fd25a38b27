// The host's part of a scene load: builds the objects the game's scenes would hold, wires their
// fields while they are inactive, then activates them (Awake runs with every field set).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xft;

namespace Example;

/// <summary>
/// Builds the object trees the game runs on. It hands each one to the game's components and records
/// every object and clickable action in two shared registries that Game searches.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The level ground is put on this layer.
    /// </summary>
    public const int GroundLayer = 13;
    /// <summary>
    /// The GUI root takes this layer before any child exists, and Node copies it to every child.
    /// The game camera renders all layers but this one, and the UI camera renders only this one.
    /// </summary>
    public const int UILayer = 16;

    // Button (or toggle) object -> what a click on it calls.
    public static readonly Dictionary<GameObject, Action> Handlers = new Dictionary<GameObject, Action>();

    // Every object the builders made, in creation order (destroyed ones compare == null).
    public static readonly List<GameObject> Objects = new List<GameObject>();

    /// <summary>
    /// Friend codes are generated on the first BuildMain of the process and kept here. Every later
    /// build reuses the same array instead of generating again.
    /// </summary>
    static string[] sCodes;

    public static void Register()
    {
        Host.RegisterScene("Menu", BuildMenu);
        // Levels 1 to 12 are named "Level1" to "Level12", and 13 to 16 are "Levelt1" to "Levelt4";
        // e.g. i 14 gives "Levelt2". The name is declared inside the loop, so each lambda keeps
        // its own.
        for (int i = 1; i <= 16; i++)
        {
            string name = i <= 12 ? "Level" + i : "Levelt" + (i - 12);
            Host.RegisterScene(name, () => BuildLevel(name));
        }
    }

    // ---- small builders ----

    public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.layer = parent.gameObject.layer;
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        Objects.Add(go);
        return go;
    }

    /// <summary>
    /// The component goes on a fresh node named after it, so the object name and the handle share
    /// one call.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Returns the same object so deactivation can wrap a builder call.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static UILabel Label(string name, Transform parent, string text)
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static UISprite Sprite(string name, Transform parent, string sprite = "")
    {
        UISprite s = Add<UISprite>(name, parent);
        s.spriteName = sprite;
        return s;
    }

    /// <summary>
    /// The button is a sprite with no sprite name, tappable only because it is registered in
    /// Handlers.
    /// </summary>
    static GameObject Button(string name, Transform parent, Action onClick)
    {
        GameObject go = Sprite(name, parent).gameObject;
        Handlers[go] = onClick;
        return go;
    }

    /// <summary>
    /// For a nonzero group, the action always sets the value to true, so tapping an already-on TT
    /// or TS leaves it on. In group 0 it flips: Sound true becomes false.
    /// </summary>
    static UIToggle Toggle(string name, Transform parent, int group, Action onChange)
    {
        UIToggle t = Sprite(name, parent).gameObject.AddComponent<UIToggle>();
        t.group = group;
        t.onChange.Add(onChange);
        Handlers[t.gameObject] = () => t.value = group != 0 || !t.value;
        return t;
    }

    static XffectComponent Effect(string name, Transform parent)
    {
        return Add<XffectComponent>(name, parent);
    }

    /// <summary>
    /// Each gem display gets a child label named name plus "Count", starting at "0".
    /// </summary>
    static NGGems Gems(string name, Transform parent)
    {
        NGGems gems = Add<NGGems>(name, parent);
        gems.Count = Label(name + "Count", gems.transform, "0");
        return gems;
    }

    /// <summary>
    /// Tweens are disabled on creation, so they stay still until something enables them.
    /// </summary>
    static T Tween<T>(GameObject go) where T : UITweener
    {
        T t = go.AddComponent<T>();
        t.enabled = false;
        return t;
    }

    // ---- the main scene ----

    // Builds and activates the persistent roots: StringTable, the GUI, the GameManager.
    public static GameManager BuildMain()
    {
        // Clearing both registries first means objects and actions from an earlier launch in the
        // same process are no longer found by Game.
        Handlers.Clear();
        Objects.Clear();
        // The string table is built hidden too, so its Awake waits for the activation below.
        GameObject strings = Hidden(Node("StringTable", null));
        strings.AddComponent<StringTable>();
        GUIManager gui = BuildGui();
        GameManager gm = BuildGameManager(gui);
        // Activation order sets Awake order: the string table first, then the GUI, then the
        // GameManager with all its fields already set.
        strings.SetActive(true);
        gui.gameObject.SetActive(true);
        gm.gameObject.SetActive(true);
        return gm;
    }

    static GameManager BuildGameManager(GUIManager gui)
    {
        // A hidden root keeps every component added below dormant until BuildMain activates it.
        GameObject root = Hidden(Node("GameManager", null));
        Transform r = root.transform;

        // The ball starts at y 0.5 with radius 0.5, resting on the ground top at y 0 that
        // BuildLevel lays out.
        GameObject ball = Node("Player", r, 0, 0.5f, 0);
        ball.tag = "Player";
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>().radius = 0.5f;
        ball.AddComponent<MeshRenderer>();
        PlayerEntity player = ball.AddComponent<PlayerEntity>();
        // One physic material per cat model, and two sphere materials.
        player.PMats = new PhysicMaterial[] { new PhysicMaterial("cat1"), new PhysicMaterial("cat2"), new PhysicMaterial("cat3") };
        player.SphereMats = new Material[] { new Material("ball_cat2"), new Material("ball_cat13") };
        ball.AddComponent<PlayerController>();

        CatController cat = Add<CatController>("Cat", r);
        cat.transform.localPosition = new Vector3(0, 1.2f, 0);
        cat.Cat1 = Add<Animator>("CatModel1", cat.transform);
        cat.Cat2 = Add<Animator>("CatModel2", cat.transform);
        cat.Cat3 = Add<Animator>("CatModel3", cat.transform);

        GhostPlayer ghost = Add<GhostPlayer>("Ghost", r);
        ghost.Ghost1 = Effect("ghost1", ghost.transform);
        ghost.Ghost2 = Effect("ghost2", ghost.transform);
        ghost.Ghost3 = Effect("ghost3", ghost.transform);

        PlayerFllower follower = Add<PlayerFllower>("PFollower", r);
        follower.Light = Node("Light", follower.transform, 0, 3, 0);
        follower.Shadow = Node("Shadow", follower.transform, 0, -0.5f, 0);

        CameraTarget target = Add<CameraTarget>("CameraTarget", r);
        target.FollowEntity = ball.transform;
        Camera camera = Add<Camera>("GameCamera", r);
        // ~(1 << 16) keeps every layer except the UI layer.
        camera.cullingMask = ~(1 << UILayer);
        camera.gameObject.AddComponent<CameraController>().Target = target;

        ObjectPool pool = Add<ObjectPool>("ObjectPool", r);
        // The pool's templates are hidden. The cannon ball's collider is solid, while the
        // fireball's is a trigger, and neither uses gravity.
        GameObject cannonBall = Hidden(Node("ball1", pool.transform));
        cannonBall.AddComponent<Rigidbody>().useGravity = false;
        cannonBall.AddComponent<SphereCollider>().radius = 0.5f;
        cannonBall.AddComponent<CannonBall>();
        GameObject fireBall = Hidden(Node("fireball", pool.transform));
        fireBall.AddComponent<Rigidbody>().useGravity = false;
        SphereCollider fireCollider = fireBall.AddComponent<SphereCollider>();
        fireCollider.isTrigger = true;
        fireBall.AddComponent<FireBall>().Effect = Effect("fireball_effect", fireBall.transform);

        XffectCache effects = Add<XffectCache>("EffectCache", r);
        effects.gameObject.AddComponent<NGEffectCache>();

        GameObject db = Node("GameDatabase", r);
        EntityDatabase entities = db.AddComponent<EntityDatabase>();
        entities.EntityPrefabs = new EntityDataPref[3];
        // The stats vary by index: cat1 gets SpeedUp 11, MaxAngular 27, Mass 0.9; cat2 gets 10,
        // 25, 1.0; cat3 gets 9, 23, 1.1.
        for (int i = 0; i < 3; i++)
        {
            EntityDataPref pref = Add<EntityDataPref>("cat" + (i + 1), db.transform);
            pref.Id = "cat" + (i + 1);
            pref.SpeedUp = 10 + (1 - i);
            pref.MaxAngular = 25 + 2 * (1 - i);
            pref.Mass = 0.9f + 0.1f * i;
            entities.EntityPrefabs[i] = pref;
        }
        db.AddComponent<GameDatabase>().mEntDB = entities;

        PlayerData data = root.AddComponent<PlayerData>();
        data.LevelCatId = 2;
        // Sixteen records, one per registered level, each starting at -1.
        data.LevelRecords = new float[16];
        for (int i = 0; i < 16; i++)
        {
            data.LevelRecords[i] = -1;
        }
        data.ControllerSize = 1;
        data.SoundOn = true;

        FriendCode code = root.AddComponent<FriendCode>();
        if (sCodes == null)
        {
            // One fixed seed, so every install holds the same list of codes.
            UnityEngine.Random.seed = 20140601;
            code.GenerateCodes();
            sCodes = code.Codes;
        }
        code.Codes = sCodes;

        // The GameManager is added after every object it refers to exists, and all its fields are
        // assigned while the root is still inactive.
        GameManager gm = root.AddComponent<GameManager>();
        gm.PData = data;
        gm.Config = root.AddComponent<GameConfig>();
        gm.FCode = code;
        gm.AdMob = root.AddComponent<AdMobManager>();
        root.AddComponent<BBSocialManager>();
        root.AddComponent<IOSGameCenter>();
        gm.GameCamera = camera;
        gm.PFollower = follower;
        gm.Player = player;
        gm.Ghost = ghost;
        gm.Cat = cat;
        gm.mGUIMgr = gui;
        gm.EffectCache = effects;
        gm.ObjectsPool = pool;
        gm.DebugInfo = gui.DebugInfo;
        return gm;
    }

    // ---- the GUI root (layer 16) ----

    static GUIManager BuildGui()
    {
        // The GUI root sits 1000 units up. Its layer is set before any child is made so Node
        // copies it down, and it is deactivated at once so nothing under it wakes early.
        GameObject root = Node("GUI", null, 0, 1000, 0);
        root.layer = UILayer;
        root.SetActive(false);
        Transform r = root.transform;

        Camera cam = Add<Camera>("UICamera", r);
        cam.transform.localPosition = new Vector3(0, 0, -100);
        cam.orthographic = true;
        // With the 640-high screen this is 320, so one world unit is one pixel. All GUI offsets
        // here are therefore in pixels from the camera's centre.
        cam.orthographicSize = Screen.height / 2f;
        cam.cullingMask = 1 << UILayer;

        GUIManager g = root.AddComponent<GUIManager>();
        g.AnchorRightBottom = Node("AnchorRightBottom", r, 500, -280).transform;
        g.DebugInfo = Label("DebugInfo", r, "");
        g.TransactionBkg = Hidden(Node("TransactionBkg", r));
        // The config panel is built before the menu and game UIs because both receive it.
        g.GUIDlg = BuildDialogue(r);
        NGConfig config = BuildConfig(r);
        g.MenuUI = BuildMenuUI(r, config);
        g.GameUI = BuildGameUI(r, g, config);
        g.GUIHpMgr = g.GameUI.HpMgr;
        g.GUILeaderboard = BuildLeaderboard(r);
        g.GUIScoreBoard = BuildScoreBoard(r, g);
        // The three gem displays are collected: the menu's, the free gems panel's and the
        // dialogue's.
        g.Gems = new NGGems[] { g.MenuUI.Gems, g.MenuUI.GUIFreeGems.Gems, g.GUIDlg.MyGems };

        NGTransition transition = Add<NGTransition>("Transition", r);
        transition.UpBlock = Sprite("UpBlock", transition.transform, "block");
        transition.DownBlock = Sprite("DownBlock", transition.transform, "block");
        // Both transition blocks get a disabled position tween and a disabled alpha tween.
        foreach (UISprite block in new UISprite[] { transition.UpBlock, transition.DownBlock })
        {
            Tween<TweenPosition>(block.gameObject);
            Tween<TweenAlpha>(block.gameObject);
        }
        g.GUITransition = transition;
        Hidden(transition.gameObject);

        NGGo go = Add<NGGo>("Go", r);
        go.Go = Sprite("GoSign", go.transform, "go");
        // The go sign fades from alpha 1 to 0 over half a second once its tween runs.
        TweenAlpha fade = Tween<TweenAlpha>(go.Go.gameObject);
        fade.from = 1;
        fade.to = 0;
        fade.duration = 0.5f;
        go.GoScale = Sprite("GoScale", go.transform, "go");
        go.Number = Label("Countdown", go.transform, "");
        g.GUIGo = go;
        Hidden(go.gameObject);

        g.GUIFadePanel = Add<NGFadePanel>("Fade", r);
        g.GUIFadePanel.gameObject.AddComponent<UIPanel>();
        Sprite("FadeCover", g.GUIFadePanel.transform, "black");
        Hidden(g.GUIFadePanel.gameObject);

        NGEmotion emotion = Add<NGEmotion>("Emotion", r);
        emotion.EmotionGUI = Add<UISpriteAnimation>("EmotionIcon", emotion.transform);
        emotion.EmotionGUI.gameObject.AddComponent<UISprite>();
        Hidden(emotion.EmotionGUI.gameObject);
        return g;
    }

    static NGMenuUI BuildMenuUI(Transform r, NGConfig config)
    {
        NGMenuUI m = Add<NGMenuUI>("MenuUI", r);
        Transform t = m.transform;
        m.GUIConfig = config;

        // The selected level block doubles as the cat selector's GUISelectedLevel, and BuildLevels
        // links it to the level panel too.
        NGSelectedLevel selected = Add<NGSelectedLevel>("SelectedLevel", t);
        selected.Label = Label("LevelName", selected.transform, "");
        selected.LevelSprite = Sprite("LevelPicture", selected.transform);
        Button("SelectLevel", selected.transform, m.OnSelectLevel);
        m.GUISelectedLevel = selected;

        NGCatSelector cats = Add<NGCatSelector>("CatSelector", t);
        Transform c = cats.transform;
        cats.GUISelectedLevel = selected.gameObject;
        cats.PlayButton = Button("Play", c, m.OnPlay);
        cats.CatPrize = Label("CatPrice", c, "12 gems").gameObject;
        cats.CatName = Add<NGCatName>("CatName", c);
        cats.CatName.Name = cats.CatName.gameObject.AddComponent<UILabel>();
        cats.CatBuyButton = Button("BuyCat", c, m.OnBuyCat);
        NGCatSelectorUnit[] units = new NGCatSelectorUnit[3];
        for (int i = 0; i < 3; i++)
        {
            // The unit and the button under it share the name, so Game.Tap with "Cat2" reaches the
            // button through Handlers. All three buttons call the same OnSelectCat.
            string name = "Cat" + (i + 1);
            units[i] = Add<NGCatSelectorUnit>(name, c);
            units[i].Bkg = Sprite(name + "Bkg", units[i].transform);
            units[i].Frame = Sprite(name + "Frame", units[i].transform);
            Button(name, units[i].transform, cats.OnSelectCat);
        }
        cats.Cat1 = units[0];
        cats.Cat2 = units[1];
        cats.Cat3 = units[2];
        cats.Speed = Add<UIProgressBar>("Speed", c);
        cats.Friction = Add<UIProgressBar>("Friction", c);
        cats.Drag = Add<UIProgressBar>("Drag", c);
        cats.S = new float[] { 0.9f, 0.7f, 0.5f };
        cats.F = new float[] { 0.5f, 0.7f, 0.9f };
        cats.D = new float[] { 0.6f, 0.5f, 0.8f };
        foreach (string info in new string[] { "S", "F", "D" })
        {
            Button(info, c, cats.OnClickAttrInfo);
        }

        NGMenuCat menuCat = Add<NGMenuCat>("MenuCat", t);
        Animator[] models = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            models[i] = Add<Animator>("MenuCat" + (i + 1), menuCat.transform);
            // Each menu model is turned 180 degrees about y, which Game.Look reports as facing
            // 180.0.
            models[i].transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        menuCat.Cat1 = models[0];
        menuCat.Cat2 = models[1];
        menuCat.Cat3 = models[2];
        // The menu cat's begin point is 400 pixels left of its end point, both at y -150.
        menuCat.BeginPos = Node("CatBegin", menuCat.transform, -400, -150).transform;
        menuCat.EndPos = Node("CatEnd", menuCat.transform, 0, -150).transform;
        menuCat.IdleAnims = new string[] { "A_idle", "B_wash", "B_look", "B_yawn" };
        cats.MenuCat = menuCat;
        m.GUICatSelector = cats;

        m.Gems = Gems("Gems", t);
        Button("BuyGems", m.Gems.transform, m.Gems.OnBuyGems);
        Button("FreeGems", t, m.OnClickFreeGems);
        Button("Store", t, m.OnClickStore);
        Button("Config", t, m.OnConfig);
        Button("FeedbackFB", t, m.OnFeedbackFB);
        Button("FeedbackYoutube", t, m.OnFeedbackYoutube);

        m.GUILevelSelector = BuildLevels(t, selected);
        m.GUIFreeGems = BuildFreeGems(t);
        m.GUIStore = BuildStore(t);
        return m;
    }

    static NGLevels BuildLevels(Transform parent, NGSelectedLevel selected)
    {
        NGLevels levels = Add<NGLevels>("LevelsPanel", parent);
        levels.gameObject.AddComponent<UIPanel>();
        levels.SelectedLevel = selected;
        levels.Dark = Sprite("LevelsDark", levels.transform);
        levels.Container = Node("LevelsContainer", levels.transform);
        Label("LevelsTitle", levels.transform, "").gameObject.AddComponent<STLocalize>().Key = "ui_level";
        Transform c = levels.Container.transform;
        levels.Chapters = new NGChapterSelector[4];
        for (int i = 0; i < 4; i++)
        {
            string name = "S" + (i + 1);
            NGChapterSelector selector = Add<NGChapterSelector>(name, c);
            selector.Frame = Sprite(name + "Frame", selector.transform);
            selector.Bkg = Sprite(name + "Bkg", selector.transform);
            Button(name, selector.transform, levels.OnChapterSelect);
            // The first three chapter titles use the key "ui_level" and the fourth uses
            // "ui_training". Four chapters of four slots make sixteen slots, the same count as the
            // registered levels.
            Label(name + "Title", selector.transform, "").gameObject.AddComponent<STLocalize>().Key = i < 3 ? "ui_level" : "ui_training";

            NGChapter chapter = Add<NGChapter>("Chapter" + (i + 1), c);
            chapter.Owner = levels;
            NGChapterLevel[] slots = new NGChapterLevel[4];
            for (int k = 0; k < 4; k++)
            {
                // Slot objects and their buttons are named "0" to "3" in every chapter. All four
                // buttons of a chapter call the same OnClickLevel.
                NGChapterLevel slot = Add<NGChapterLevel>(k.ToString(), chapter.transform);
                Transform s = slot.transform;
                slot.Owner = chapter;
                slot.Level = Label("Slot" + k, s, "");
                slot.Locked = Label("Slot" + k + "Locked", s, "locked").gameObject;
                slot.NoRecords = Label("Slot" + k + "NoRecord", s, "no record").gameObject;
                slot.RecordText = Label("Slot" + k + "Record", s, "");
                // Record and RecordText are the same label, held once as its object and once as
                // the label.
                slot.Record = slot.RecordText.gameObject;
                slot.Tick = Label("Slot" + k + "Selected", s, "selected").gameObject;
                slot.Frame = Sprite("Slot" + k + "Frame", s);
                slot.Bkg = Sprite("Slot" + k + "Bkg", s);
                Button(k.ToString(), s, chapter.OnClickLevel);
                slots[k] = slot;
            }
            chapter.ID0 = slots[0];
            chapter.ID1 = slots[1];
            chapter.ID2 = slots[2];
            chapter.ID3 = slots[3];
            selector.MyChapter = chapter;
            levels.Chapters[i] = selector;
        }
        Button("CloseLevels", levels.transform, levels.OnClose);
        Hidden(levels.gameObject);
        return levels;
    }

    static NGFreeGems BuildFreeGems(Transform parent)
    {
        NGFreeGems free = Add<NGFreeGems>("FreeGemsPanel", parent);
        Transform t = free.transform;
        free.gameObject.AddComponent<UIPanel>();
        free.Dark = Sprite("FreeGemsDark", t);
        free.Title = Label("FreeGemsTitle", t, "Free gems");
        free.Gems = Gems("FreeGemsGems", t);
        free.Container = Node("FreeGemsContainer", t);
        free.FreeFB = Button("FreeFB", free.Container.transform, free.OnGoToFB);
        free.FreeYoutube = Button("FreeYoutube", free.Container.transform, free.OnGoToYoutube);
        Button("FriendCode", free.Container.transform, free.OnFriendCode);
        Button("CloseFreeGems", t, free.OnClose);

        NGFriendCode friend = Add<NGFriendCode>("FriendCodePanel", t);
        Transform f = friend.transform;
        friend.MyCode = Label("MyCode", f, "");
        // This is the field Game.Type fills when it is the first active UIInput.
        friend.InputedCode = Add<UIInput>("CodeInput", f);
        friend.SubmitBtn = Button("Submit", f, friend.OnSubmit);
        Button("ShareCodeFB", f, friend.OnShareFB);
        Button("ShareCodeTwitter", f, friend.OnShareTwitter);
        Button("BackFriendCode", f, free.OnBackFriendCode);
        free.FriendCode = friend;
        Hidden(free.gameObject);
        return free;
    }

    static NGStorePanel BuildStore(Transform parent)
    {
        NGStorePanel store = Add<NGStorePanel>("StorePanel", parent);
        Transform t = store.transform;
        store.Dark = Sprite("StoreDark", t);
        store.GemsBtn = Button("GemsTab", t, store.OnClickGems).GetComponent<UISprite>();
        store.ItemsBtn = Button("ItemsTab", t, store.OnClickItems).GetComponent<UISprite>();
        store.CActivate = Color.white;
        store.CDeactivate = Color.gray;
        store.GemsContainer = Node("GemsContainer", t);
        // Counts and prices are parallel arrays. For i 2, the unit is "Pack32", the product is
        // "gems32", and the label reads "32 gems $4.99".
        int[] counts = { 6, 12, 32, 132, 360 };
        string[] prices = { "$0.99", "$1.99", "$4.99", "$19.99", "$49.99" };
        for (int i = 0; i < 5; i++)
        {
            NGStoreGemsUnit unit = Add<NGStoreGemsUnit>("Pack" + counts[i], store.GemsContainer.transform);
            unit.ProductId = "gems" + counts[i];
            unit.Currency = Label("Pack" + counts[i] + "Price", unit.transform, counts[i] + " gems " + prices[i]);
            Button(unit.ProductId, unit.transform, store.OnBuyGems);
            // StoreUnits is filled by index, so it must already hold at least five slots when this
            // runs.
            store.StoreUnits[i] = unit;
        }

        NGStoreItemContainer items = Add<NGStoreItemContainer>("ItemsContainer", t);
        items.Cat1 = Item(items.transform, "Cat1", "cat 1, 12 gems", "BuyCat1", items.BuyCat1);
        items.Cat3 = Item(items.transform, "Cat3", "cat 3, 12 gems", "BuyCat3", items.BuyCat3);
        items.FullHp = Item(items.transform, "FullHp", "full HP, 6 gems", "BuyFullHp", items.BuyFullHp);
        items.UnlockAllStages = Item(items.transform, "AllStages", "all stages, 12 gems", "BuyFullStage", items.BuyFullStage);
        items.RemoveAds = Item(items.transform, "NoAds", "no ads, 6 gems", "RemoveADs", items.RemoveADs);
        store.ItemsContainer = items;

        store.Loading = Add<NGLoadingIdentifier>("StoreLoading", t);
        store.Loading.gameObject.AddComponent<UILabel>().text = "loading...";
        store.Processing = Hidden(Label("Processing", t, "processing...").gameObject);
        Button("CloseStore", t, store.OnClose);
        Hidden(store.gameObject);
        return store;
    }

    /// <summary>
    /// Each store item is a unit with a text label, a buy button registered in Handlers and a
    /// "bought" label. All children are named after the unit.
    /// </summary>
    static NGStoreItemUnit Item(Transform parent, string name, string text, string buy, Action onBuy)
    {
        NGStoreItemUnit unit = Add<NGStoreItemUnit>(name, parent);
        Label(name + "Item", unit.transform, text);
        unit.BuyBtn = Button(buy, unit.transform, onBuy);
        unit.Bought = Label(name + "Bought", unit.transform, "bought").gameObject;
        return unit;
    }

    static NGConfig BuildConfig(Transform r)
    {
        NGConfig config = Add<NGConfig>("ConfigPanel", r);
        Transform t = config.transform;
        // TT and TS share group 1, so tapping either only turns it on. Sound is in group 0 and
        // flips.
        config.TT = Toggle("TT", t, 1, config.OnControllerTypeChanged);
        config.TS = Toggle("TS", t, 1, config.OnControllerTypeChanged);
        config.SoundToggle = Toggle("Sound", t, 0, config.OnSoundToggle);
        Button("ConfigMenu", t, config.OnMenu);
        Button("ConfigRetry", t, config.OnRetry);
        Button("ConfigClose", t, config.OnClose);
        Hidden(config.gameObject);
        return config;
    }

    static NGDialogue BuildDialogue(Transform r)
    {
        NGDialogue dlg = Add<NGDialogue>("Dialogue", r);
        dlg.gameObject.AddComponent<UIPanel>();
        dlg.DarkBkg = Sprite("DialogueDark", dlg.transform);
        dlg.Container = Node("DialogueContainer", dlg.transform);
        Transform c = dlg.Container.transform;
        dlg.Label = Label("DialogueText", c, "");
        dlg.NormalBtn = Node("NormalBtn", c);
        // The three button sets share two actions: OK, InfoOK and DlgMenu call OnOK, while No and
        // DlgRetry call OnNo.
        Button("OK", dlg.NormalBtn.transform, dlg.OnOK);
        Button("No", dlg.NormalBtn.transform, dlg.OnNo);
        dlg.InfoBtn = Node("InfoBtn", c);
        Button("InfoOK", dlg.InfoBtn.transform, dlg.OnOK);
        dlg.MenuBtn = Node("MenuBtn", c);
        Button("DlgMenu", dlg.MenuBtn.transform, dlg.OnOK);
        Button("DlgRetry", dlg.MenuBtn.transform, dlg.OnNo);
        dlg.Gem = Sprite("Gem", c, "gem").gameObject;
        dlg.GemLabel = Label("GemCost", dlg.Gem.transform, "");
        // These info anchors differ only in height: 40 with gems shown, 0 without.
        dlg.InfoPosGems = Node("InfoPosGems", c, 0, 40);
        dlg.InfoPosNoGems = Node("InfoPosNoGems", c, 0, 0);
        dlg.Cry = Sprite("Cry", c, "cry").gameObject;
        dlg.MyGems = Gems("DialogueGems", c);
        dlg.Tick = Add<NGTickRevival>("ReviveCount", c);
        dlg.Tick.gameObject.AddComponent<UILabel>();
        Hidden(dlg.gameObject);
        return dlg;
    }

    static NGGameUI BuildGameUI(Transform r, GUIManager g, NGConfig config)
    {
        NGGameUI game = Add<NGGameUI>("GameUI", r);
        Transform t = game.transform;
        game.ConfigPanel = config;

        // The hp row sits at -500, 280 from the GUI centre. Each front uses the sprite "hp", which
        // Look skips as a picture and counts as lit.
        NGHpMgr hp = Node("HpMgr", t, -500, 280).AddComponent<NGHpMgr>();
        NGHp[] icons = new NGHp[4];
        for (int i = 0; i < 4; i++)
        {
            icons[i] = Add<NGHp>("Hp" + (i + 1), hp.transform);
            icons[i].Front = Sprite("Hp" + (i + 1) + "Front", icons[i].transform, "hp");
            icons[i].Back = Sprite("Hp" + (i + 1) + "Back", icons[i].transform, "");
        }
        hp.Hp1 = icons[0];
        hp.Hp2 = icons[1];
        hp.Hp3 = icons[2];
        hp.Hp4 = icons[3];
        Button("HpBar", hp.transform, hp.OnBuyFullHp);
        game.HpMgr = hp;

        game.TimeLimit = Add<NGTimeLimit>("TimeLimit", t);
        // The time limit shares its object with a UISlider, and the tick shows seconds and tenths
        // in two separate labels.
        game.TimeLimit.gameObject.AddComponent<UISlider>();
        game.Tick = Add<NGTick>("Tick", t);
        game.Tick.T1 = Label("TimeSeconds", game.Tick.transform, "");
        game.Tick.T2 = Label("TimeTenths", game.Tick.transform, "");
        game.ConfigBtn = Button("Pause", t, game.OnConfig).GetComponent<UISprite>();
        Button("NextCheckPoint", t, game.OnNextCheckPoint);

        // The pads sit beside the HUD, not in it: NGGameUI shows and hides the chosen one itself.
        g.GUIInputController_T_S = Pad("PadTraditionalSmall", r, false, 70);
        g.GUIInputController_T_L = Pad("PadTraditionalLarge", r, false, 100);
        g.GUIInputController_S_S = Pad("PadSimplifiedSmall", r, true, 70);
        g.GUIInputController_S_L = Pad("PadSimplifiedLarge", r, true, 100);
        // Traditional large is the default pad. Game.Hold touches whichever pad this field holds
        // when it runs.
        g.GUIInputController = g.GUIInputController_T_L;
        Hidden(game.gameObject);
        return game;
    }

    // A touch pad: buttons named up/down/left/right with colliders the pad's raycast hits.
    // Traditional: one cross at the bottom left; simplified: left/right there, up/down at the right.
    static NGInputController Pad(string name, Transform parent, bool simplified, float size)
    {
        NGInputController pad = Add<NGInputController>(name, parent);
        // For size 70, y is -194, and a traditional pad puts up at -420,-124, down at -420,-264,
        // left at -490,-194 and right at -350,-194. A simplified one moves up and down to x 420 at
        // y -152 and -236, with left and right at -462 and -378.
        float x = -420, y = -320 + 1.8f * size;
        float ux = simplified ? 420 : x;
        PadButton("up", pad.transform, ux, simplified ? y + size * 0.6f : y + size, size);
        PadButton("down", pad.transform, ux, simplified ? y - size * 0.6f : y - size, size);
        PadButton("left", pad.transform, simplified ? x - size * 0.6f : x - size, y, size);
        PadButton("right", pad.transform, simplified ? x + size * 0.6f : x + size, y, size);
        Hidden(pad.gameObject);
        return pad;
    }

    /// <summary>
    /// Pad buttons are never registered in Handlers, so Tap cannot reach them and Hold touches them
    /// by screen point instead. The trigger box is size by size by 10.
    /// </summary>
    static void PadButton(string name, Transform parent, float x, float y, float size)
    {
        GameObject b = Node(name, parent, x, y);
        b.AddComponent<UISprite>();
        BoxCollider box = b.AddComponent<BoxCollider>();
        box.size = new Vector3(size, size, 10);
        box.isTrigger = true;
    }

    static NGScoreBoard BuildScoreBoard(Transform r, GUIManager g)
    {
        NGScoreBoard board = Add<NGScoreBoard>("ScoreBoard", r);
        Transform t = board.transform;
        board.StageLabel = Label("Stage", t, "");
        board.Time = Label("Time", t, "");
        board.Avatar = Sprite("Avatar", t);
        NGRecordComp record = Add<NGRecordComp>("RecordComp", t);
        record.NewRecord = Label("NewRecord", record.transform, "new record!").gameObject;
        record.BestRecord = Node("BestRecord", record.transform);
        record.RecordLabel = Label("BestTime", record.BestRecord.transform, "");
        record.Effect = Effect("record_effect", record.transform);
        record.EffectPos = Node("EffectPos", record.transform, 0, 60).transform;
        board.RecordComp = record;
        Button("Retry", t, board.OnRetry);
        Button("Next", t, board.OnNext);
        Button("Menu", t, board.OnMenu);
        Button("Rate", t, board.OnRateMe);
        Button("ShareFB", t, board.OnShareFB);
        Button("ShareTwitter", t, board.OnShareTwitter);
        // The lambda reads g.GUILeaderboard at click time, not when the button is built.
        Button("Leaderboard", t, () => g.GUILeaderboard.Activate());
        Hidden(board.gameObject);
        return board;
    }

    static NGLeaderboard BuildLeaderboard(Transform r)
    {
        NGLeaderboard board = Add<NGLeaderboard>("LeaderboardPanel", r);
        Transform t = board.transform;
        board.GlobalBtn = Button("Global", t, board.OnClickGlobalBtn).GetComponent<UISprite>();
        board.FriendBtn = Button("Friends", t, board.OnClickFriendBtn).GetComponent<UISprite>();
        board.LoadingIdentifier = Add<NGLoadingIdentifier>("LeaderboardLoading", t);
        board.LoadingIdentifier.gameObject.AddComponent<UILabel>().text = "loading...";
        // Six leaderboard rows are made and hidden, filled by index into Units.
        for (int i = 0; i < 6; i++)
        {
            NGLeaderboardUnit row = Add<NGLeaderboardUnit>("Row" + i, t);
            row.Title = Label("Row" + i + "Name", row.transform, "");
            row.Cat = Sprite("Row" + i + "Cat", row.transform);
            row.UsedTime = Label("Row" + i + "Time", row.transform, "");
            board.Units[i] = row;
            Hidden(row.gameObject);
        }
        Hidden(board.gameObject);
        return board;
    }

    // ---- scenes loaded by name ----

    public static void BuildMenu()
    {
        // Destroyed objects from the previous scene compare equal to null and are pruned before
        // this scene's objects are appended.
        Objects.RemoveAll(o => o == null);
        GameObject root = Hidden(Node("Menu", null));
        root.AddComponent<MenuLevelStart>();
        root.SetActive(true);
    }

    // A straight track along +z (the camera looks along +z, so "up" rolls toward the finish):
    // ground 6 wide on layer 13 from z -5 to 50, checkpoints at z 0, 15, 30, the finish at z 40,
    // edges on both sides and at the end to fall from.
    public static LevelManager BuildLevel(string name)
    {
        Objects.RemoveAll(o => o == null);
        // The root is hidden so LevelManager and every trigger stay dormant until all fields below
        // are set.
        GameObject root = Hidden(Node(name, null));
        Transform r = root.transform;
        GameObject statics = Node("StaticObjs", r);
        GameObject triggers = Node("Triggers", r);
        GameObject effects = Node("Effects", r);

        // Centred at z 22.5 with depth 55, the ground spans z -5 to 50. Centred at y -0.5 with
        // height 1, its top is at y 0.
        GameObject ground = Node("Ground", statics.transform, 0, -0.5f, 22.5f);
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider>().size = new Vector3(6, 1, 55);
        ground.AddComponent<MeshRenderer>();

        CheckPoint[] points = new CheckPoint[3];
        for (int i = 0; i < points.Length; i++)
        {
            // Checkpoints sit at z 0, 15 and 30 with Index 0 to 2, each a 6 by 3 by 1 trigger box
            // centred 1.5 up.
            GameObject go = Node("CheckPoint" + i, triggers.transform, 0, 1.5f, i * 15);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(6, 3, 1);
            box.isTrigger = true;
            CheckPoint point = go.AddComponent<CheckPoint>();
            point.Flag = Node("Flag", go.transform, 2.5f, 0.5f, 0);
            point.Flag.AddComponent<MeshRenderer>();
            point.XftFlagLine = Effect("flag_line", go.transform);
            point.Index = i;
            points[i] = point;
        }

        GameObject finish = Node("Finish", triggers.transform, 0, 1.5f, 40);
        // The finish gets its 6 by 3 by 1 extent from scale, not from a collider size, and its
        // collider is a mesh trigger.
        finish.transform.localScale = new Vector3(6, 3, 1);
        finish.AddComponent<MeshCollider>().isTrigger = true;
        finish.AddComponent<FinishPoint>().Effect = Effect("finish_field", finish.transform);

        LevelManager level = root.AddComponent<LevelManager>();
        level.LevelFbx = statics;
        level.StaticObjs = statics;
        level.DynamicObjs = Node("DynamicObjs", r);
        level.Triggers = triggers;
        level.Effects = effects;
        level.gradient = new Gradient();
        level.PMaterials = new PhysicMaterial[0];
        level.RevertableObjs = new RevertableObj[0];
        level.CheckPoints = points;
        level.StartCheckPoint = 0;
        // This reads the live GameManager, so a level can only be built after BuildMain has
        // activated it.
        level.EffectCache = GameManager.Instance.EffectCache;
        level.SkyEffect = Effect("xsky", effects.transform);
        // Only names starting with "Levelt" get a 60 second limit: "Levelt3" gets 60, while
        // "Level7" gets -1 because a digit follows "Level".
        level.TimeLimit = name.StartsWith("Levelt") ? 60 : -1;
        level.CameraAngle = 0;
        level.CameraZ = 6;
        level.CameraY = 4;
        // Activation comes last, after every field above is set.
        root.SetActive(true);
        return level;
    }
}
