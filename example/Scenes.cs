// The host's scenes: what the Unity player would load from the scene files "Init" and "MainMenu",
// built in code (art is a blank placeholder, configs come from Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RalmeNex.Social;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Limits how deeply the filler nests created components. At depth 4 a component field is left
    /// null and component lists stay empty.
    /// </summary>
    const int MaxDepth = 4;
    /// <summary>
    /// Each list-of-components field gets this many children, named field_0 to field_3.
    /// </summary>
    const int ListSize = 4;
    /// <summary>
    /// Sprite array and list fields get ten placeholders, named field_0 to field_9.
    /// </summary>
    const int SpriteListSize = 10;

    /// <summary>
    /// Fill climbs base types only while they belong to this assembly, so fields declared by
    /// Unity's own base classes are never touched.
    /// </summary>
    static readonly Assembly game = typeof(Game).Assembly;
    // Scene objects that other objects' fields point at (screens, navigation controller, sound
    // manager, the Game prefab), wired by type.
    static readonly Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
    /// <summary>
    /// Collects the roots made during one build so that Activate can wake them together.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    // Button fields whose handler is not named On<FieldName>.
    static readonly Dictionary<string, string> handlers = new Dictionary<string, string> {
        { "buyButton", "OnBuyBtnPressed" }, { "inviteButton", "OnInviteBtn" }, { "noPhotoBtn", "OnItemClick" } };

    // Full-page screens; every other screen is a dialog over the one below.
    static readonly HashSet<Type> pages = new HashSet<Type> {
        typeof(MainMenuViewController), typeof(LevelDescriptionViewController), typeof(GameViewController),
        typeof(LevelResultViewController), typeof(SettingsViewController), typeof(InviteFriendsViewController) };

    // Remote root of the photo bundles: RALMENEX_BUNDLES, else the Bundles folder of the working dir.
    public static string BundlesUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("RALMENEX_BUNDLES");
            return string.IsNullOrEmpty(url) ? "file://" + Path.Combine(Directory.GetCurrentDirectory(), "Bundles") : url;
        }
    }

    public static void Register()
    {
        // Maps each scene name to the method that builds it. Program calls this before loading any
        // scene.
        Host.RegisterScene("Init", BuildInit);
        Host.RegisterScene("MainMenu", BuildMainMenu);
        Host.RegisterScene("VkontakteExample", BuildVkontakteExample);
    }

    public static void BuildInit()
    {
        // Clears roots so that Activate wakes only this scene's objects.
        roots.Clear();
        GameObject go = Root("Initialization");
        Fill(go.AddComponent<Initialization>(), false, 0);
        BundleLoader loader = go.AddComponent<BundleLoader>();
        loader.androidLocalRootUrl = loader.iOSLocalRootUrl = "";
        loader.androidRemoteRootUrl = loader.iOSRemoteRootUrl = BundlesUrl;
        FlurryInit flurry = go.AddComponent<FlurryInit>();
        flurry.androidAPIKey = flurry.iosAPIKey = "YOUR_FLURRY_API_KEY";
        go.AddComponent<GameExperienceController>();
        go.AddComponent<LevelsNotificationsManager>();
        go.AddComponent<ShotsNotificationsManager>();
        Activate();
    }

    // The VK plugin's example scene: one object with the example screen and its message text.
    public static void BuildVkontakteExample()
    {
        roots.Clear();
        Fill(Root("VkontakteExample").AddComponent<VkontakteExample>(), false, 0);
        Activate();
    }

    public static void BuildMainMenu()
    {
        // shared is rebuilt for each main-menu build. The sound manager, the Game prefab and the
        // navigation controller are registered before the screens are filled, so fields of those
        // types resolve to these objects.
        shared.Clear();
        roots.Clear();
        GameObject camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        SoundManager sound = Root("SoundManager").AddComponent<SoundManager>();
        sound.musicVolume = 1f;
        Fill(sound, false, 0);
        shared[typeof(SoundManager)] = sound;
        Root("CompleteAllLevels").AddComponent<CompleteAllLevels>();

        RegisterBallsAndEffects();
        shared[typeof(Game)] = BuildGamePrefab();

        UINavigationController nav = Root("UINavigationController").AddComponent<UINavigationController>();
        shared[typeof(UINavigationController)] = nav;
        List<UIViewController> screens = new List<UIViewController>();
        // Every concrete UIViewController subclass in the game assembly gets its own child under
        // the navigation controller, named after the type. Screens not listed in pages are marked
        // as overlays.
        foreach (Type type in game.GetTypes())
        {
            if (type.IsSubclassOf(typeof(UIViewController)) && !type.IsAbstract)
            {
                GameObject go = Child(nav.transform, type.Name).gameObject;
                // The screen object is made inactive before its component is added. Activate wakes
                // only roots, so every screen stays hidden after the scene starts.
                go.SetActive(false);
                UIViewController screen = (UIViewController)go.AddComponent(type);
                screen.isOverlay = !pages.Contains(type);
                shared[type] = screen;
                screens.Add(screen);
            }
        }
        // Wiring finishes while all roots are still inactive, so no component wakes before its
        // fields are set.
        WireScreens(nav, screens);
        Activate();
    }

    // Inspector values that no naming rule gives: objects of a subclass or a given count first,
    // then the generic filler, then data on the objects it made.
    static void WireScreens(UINavigationController nav, List<UIViewController> screens)
    {
        // The steps run in three phases. Values the filler cannot work out are set first, so Fill
        // finds them non-null and skips them. Then every screen is filled. Last come fix-ups on
        // objects that only Fill creates.
        MainMenuViewController mainMenu = Screen<MainMenuViewController>();
        nav.rootViewController = mainMenu;
        mainMenu.quitDialog = Screen<QuitAppDialogViewController>();
        TimeLevelListController timeList = Add<TimeLevelListController>(mainMenu, "timeLevelListController");
        // The prefab is built from the TimeLevelListItemView subclass and cast to the field's
        // type.
        timeList.listItemPrefab = (LevelListItemView)Prefab(typeof(TimeLevelListItemView), "listItemPrefab", 1);
        mainMenu.timeLevelListController = Filled(timeList);

        ShotsViewController shots = Screen<ShotsViewController>();
        // Each shop item is a child named after the item, with its data loaded from Items/<name>.
        // The middle entry uses the free-item subclass.
        shots.shopItemControllers = new List<ShopItemController> {
            ShopItemChild<ShopItemController>(shots, "Shots_Pack"),
            ShopItemChild<FreeShopItemController>(shots, "Free_Shot"),
            ShopItemChild<ShopItemController>(shots, "Shots_Unlimited") };
        ShopViewController shop = Screen<ShopViewController>();
        shop.specialOfferController = Filled(Add<ComboShopItemController>(shop, "specialOfferController"));

        SettingsViewController settings = Screen<SettingsViewController>();
        settings.socialPanelsCtrls = new List<SocialNetworkPanelController>();
        // Builds one panel per network, named for example "VKontaktePanel".
        foreach (SocialNetworkType network in new SocialNetworkType[] { SocialNetworkType.VKontakte, SocialNetworkType.Facebook })
        {
            SocialNetworkPanelController panel = Add<SocialNetworkPanelController>(settings, network + "Panel");
            panel.socialNetworkType = network;
            settings.socialPanelsCtrls.Add(Filled(panel));
        }

        ConsumableViewController consumable = Screen<ConsumableViewController>();
        BonusDescriptionViewController help = Screen<BonusDescriptionViewController>();
        consumable.shopItems = new List<ConsumableShopItem>();
        help.ballTypeDescriptionConfigs = new List<BonusDescriptionConfig>();
        // For each ball type, the booster item and help config are loaded if they exist. Missing
        // ones are skipped, and both lists follow the enum's order.
        foreach (BallType type in Enum.GetValues(typeof(BallType)))
        {
            ConsumableShopItem booster = Resources.Load<ConsumableShopItem>("Items/Booster_" + type);
            if (booster != null)
                consumable.shopItems.Add(booster);
            BonusDescriptionConfig bonus = Resources.Load<BonusDescriptionConfig>("BonusDescriptions/Bonus_" + type);
            if (bonus != null)
                help.ballTypeDescriptionConfigs.Add(bonus);
        }
        // Both invite screens award 5 coins.
        Screen<LevelResultViewController>().inviteAward = new Money(5, MoneyType.Coins);
        Screen<InviteFriendsViewController>().inviteAward = new Money(5, MoneyType.Coins);
        Screen<PlayOnViewController>().playOnShopItem = Resources.Load<PlayOnShopItem>("Items/Play_On");

        // Screens are filled outside any prefab at depth 0, so their fields typed as screens or
        // shared objects point at the scene's instances.
        foreach (UIViewController screen in screens)
        {
            Fill(screen, false, 0);
        }

        // These run after Fill because shopItemController, feedbackView and
        // unlockShopItemController are null until Fill creates them.
        Screen<NoAdsViewController>().shopItemController.shopItem = Resources.Load<ShopItem>("Items/No_Ads");
        Screen<RateViewController>().feedbackView.storeAppId = Application.bundleIdentifier;
        Screen<EpisodeAvailableViewController>().unlockShopItemController.shopItem = Resources.Load<ShopItem>("Items/Episode_Unlock");
        // The in-game booster buttons live in the game screen's boosters panel.
        GameViewController gameView = Screen<GameViewController>();
        // The panel that Fill made under the boosters controller is removed at once and replaced
        // by the game screen's own boostersPanelView, so only one panel exists.
        UnityEngine.Object.DestroyImmediate(gameView.boostersController.panelView.gameObject);
        gameView.boostersController.panelView = gameView.boostersPanelView;

        // Buttons whose handler is on another object, or that no field holds.
        LevelResultViewController result = Screen<LevelResultViewController>();
        // These share buttons are not direct fields of their owner, so Listen never wires them.
        Host.AddPersistentListener(result.vkShareBtn.shareButton.onClick, result, "OnVKShareBtn");
        Host.AddPersistentListener(result.fbShareBtn.shareButton.onClick, result, "OnFBShareBtn");
        InGameBoostersController boosters = gameView.boostersController;
        Host.AddPersistentListener(boosters.openPanelButton.onClick, gameView.boostersPanelView, "Show");
        // Each booster button passes its own index, so button 2 calls OnBoosterBtn(2).
        for (int i = 0; i < boosters.boosterButtons.Count; i++)
            Host.AddPersistentListener(boosters.boosterButtons[i].onClick, boosters, "OnBoosterBtn", i);
        BoosterItemView boosterItem = Screen<LevelDescriptionViewController>().boostersController.boosterItemPrefab;
        // The booster item prefab has no Button until one is added here, so that tapping its
        // clones reaches OnBoosterClick.
        Host.AddPersistentListener(boosterItem.gameObject.AddComponent<Button>().onClick, boosterItem, "OnBoosterClick");
        NoAdsViewController noAds = Screen<NoAdsViewController>();
        Host.AddPersistentListener(Add<Button>(noAds, "restoreBtn").onClick, noAds, "OnRestoreBtn");
        // The main menu's no-ads button pushes the no-ads screen, which is passed as the
        // listener's argument.
        Host.AddPersistentListener(Add<Button>(mainMenu, "noAdsBtn").onClick, nav, "Push", noAds);
    }

    static T Add<T>(Component parent, string name) where T : Component
    {
        // Creates a new child object named name and puts a T on it.
        return Child(parent.transform, name).gameObject.AddComponent<T>();
    }

    static T Filled<T>(T c) where T : Component
    {
        // Fills at depth 1 and outside a prefab.
        Fill(c, false, 1);
        return c;
    }

    static T ShopItemChild<T>(Component parent, string item) where T : ShopItemController
    {
        T c = Add<T>(parent, item);
        c.shopItem = Resources.Load<ShopItem>("Items/" + item);
        return Filled(c);
    }

    static T Screen<T>() where T : UIViewController
    {
        // Looks up the exact type. A type never registered in shared throws KeyNotFoundException.
        return (T)shared[typeof(T)];
    }

    // The Game prefab: Game, CupController and InputController on one object (CupController finds
    // the Game beside it).
    static Game BuildGamePrefab()
    {
        // Fill runs with inPrefab set, so the prefab never points at scene objects. Fields typed
        // as screens, the navigation controller or Game stay null.
        GameObject go = Host.MakePrefab(new GameObject("Game"));
        InputController input = go.AddComponent<InputController>();
        CupController cup = go.AddComponent<CupController>();
        Game g = go.AddComponent<Game>();
        g.inputController = input;
        g.cupController = cup;
        g.levelCompletedEffect = EffectPrefab("LevelCompleted");
        g.levelFailedEffect = EffectPrefab("LevelFailed");
        g.megaPopularEffect = EffectPrefab("MegaPopular");
        g.timeIsOverEffectPrefab = EffectPrefab("TimeIsOver");
        g.timeTickEffectPrefab = EffectPrefab("TimeTick");
        // The fields set above are already non-null, so Fill keeps them.
        Fill(g, true, 1);
        return g;
    }

    // Ball prefabs under the Resources paths BallPrefabsConfig names ("Balls/<BallType>"), and the
    // destroy/replace effects Ball loads from "Effects/<BallType>/<Destroy|Replace>/<BallColor>".
    static void RegisterBallsAndEffects()
    {
        // Two destroy effects are built: the plain one has a crack child, and the crop one has a
        // crack child plus crop lines. The same effect objects are registered under every type and
        // color. For example, Effects/Crop/Destroy/Red maps to the crop effect and
        // Effects/Bomb/Destroy/Red to the plain one. With 11 types and 10 colors that gives 220
        // effect paths, plus 11 ball paths.
        GameObject destroy = EffectPrefab("Destroy");
        Fill(Child(destroy.transform, "crack").gameObject.AddComponent<BallCrackEffect>(), true, 1);
        GameObject cropDestroy = EffectPrefab("CropDestroy");
        Fill(Child(cropDestroy.transform, "crack").gameObject.AddComponent<BallCrackEffect>(), true, 1);
        CropEffect crop = Child(cropDestroy.transform, "cropLines").gameObject.AddComponent<CropEffect>();
        crop.lineSpeed = 5f;
        Fill(crop, true, 1);
        GameObject replace = EffectPrefab("Replace");

        foreach (BallType type in Enum.GetValues(typeof(BallType)))
        {
            foreach (BallColor color in Enum.GetValues(typeof(BallColor)))
            {
                Host.RegisterResource("Effects/" + type + "/Destroy/" + color, type == BallType.Crop ? cropDestroy : destroy);
                Host.RegisterResource("Effects/" + type + "/Replace/" + color, replace);
            }
            Host.RegisterResource("Balls/" + type, BallPrefab(type));
        }
    }

    static GameObject BallPrefab(BallType type)
    {
        // Bomb and StepsBonus share the BallBomb class. Types without a case, such as Default,
        // Normal and the stones, get a plain Ball.
        GameObject go = Host.MakePrefab(new GameObject(type.ToString()));
        Type ballClass = typeof(Ball);
        switch (type)
        {
            case BallType.Bomb: case BallType.StepsBonus: ballClass = typeof(BallBomb); break;
            case BallType.Crop: ballClass = typeof(BallCrop); break;
            case BallType.Dislike: ballClass = typeof(BallDislike); break;
            case BallType.Europe: ballClass = typeof(BallEurope); break;
            case BallType.ChristmasLight: ballClass = typeof(BallChristmasLight); break;
        }
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Host.Placeholder<Sprite>(type.ToString());
        go.AddComponent<CircleCollider2D>().radius = 0.45f;
        Ball ball = (Ball)go.AddComponent(ballClass);
        ball.goTransform = go.transform;
        ball.spriteRenderer = renderer;
        ball.ballType = type;
        ball.config = Resources.Load<GameSpritesConfig>("Configs/BallSprites/" + type);
        // Special balls get NOColor. All other types, including stones and ChristmasLight, get
        // AnyColor.
        bool special = type == BallType.Bomb || type == BallType.StepsBonus || type == BallType.Crop || type == BallType.Dislike || type == BallType.Europe;
        bool stone = type == BallType.StoneLight || type == BallType.StoneMedium || type == BallType.StoneHard;
        ball.ballColor = special ? BallColor.NOColor : BallColor.AnyColor;
        if (type == BallType.Dislike || stone)
            ball.touchable = false;
        if (stone)
            ball.score = 2 + (type - BallType.StoneLight) * 2;
        if (ball is BallCrop)
            ((BallCrop)ball).cropRect = new Rect(-2f, -3.8f, 4f, 3f);
        // Crop and Europe reach the whole cup (balls outside the crop frame, the flag), not only touching balls.
        if (ball is BallCrop || ball is BallEurope)
            ball.radius = 10f;
        // Fill runs after the explicit settings, so it leaves them alone.
        Fill(ball, true, 1);
        return go;
    }

    // A short-lived effect prefab (it removes itself after a second).
    static GameObject EffectPrefab(string name)
    {
        // The effect's name gets an "Effect" suffix; "Destroy", for example, becomes
        // "DestroyEffect".
        GameObject go = Host.MakePrefab(new GameObject(name + "Effect"));
        go.AddComponent<AudioSource>();
        go.AddComponent<AutoDestroy>().time = 1f;
        return go;
    }

    // ---- the generic filler: what the inspector holds for fields nobody set above ----

    // Fills the null serialized fields of one of the game's components: widgets and the game's own
    // components become child objects named after the field, screens and other scene objects are
    // wired by type (not inside prefabs), configs come from Resources, art is a blank placeholder.
    static void Fill(Component c, bool inPrefab, int depth)
    {
        // Each class level lists only its own fields, so every field is visited once. A field is
        // filled only if it is public or marked SerializeField, not NonSerialized, and not
        // readonly.
        for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly)
                    continue;
                object value = f.GetValue(c);
                // A destroyed Unity object tests false, so it counts as empty and is refilled.
                // Value-type fields are never null and are always left as they are.
                if (value is UnityEngine.Object ? (bool)(UnityEngine.Object)value : value != null)
                    continue;
                // When Make returns null, the field stays unset.
                value = Make(f.FieldType, f.Name, c.transform, inPrefab, depth);
                if (value != null)
                    f.SetValue(c, value);
                // Only fields that were empty reach Listen. A button assigned before Fill
                // therefore gets no listener from here and has to be wired by hand.
                Listen(c, f.Name, value);
            }
        }
    }

    static object Make(Type t, string name, Transform parent, bool inPrefab, int depth)
    {
        // Outside prefabs, a field whose type matches a shared object gets that object. A field
        // typed exactly as UIViewController is excluded so that it is not bound to whichever
        // screen the dictionary yields first.
        if (!inPrefab && t != typeof(UIViewController))
        {
            foreach (KeyValuePair<Type, Component> pair in shared)
            {
                if (t.IsAssignableFrom(pair.Key))
                    return pair.Value;
            }
        }
        // Screens, the navigation controller and Game are never created here, so a field that
        // sharing did not resolve stays null.
        if (typeof(UIViewController).IsAssignableFrom(t) || t == typeof(UINavigationController) || t == typeof(Game))
            return null;
        // A concrete component field whose name ends in "Prefab" gets a separate prefab object
        // instead of a child.
        if (name.EndsWith("Prefab") && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            return Prefab(t, name, depth);
        if (t == typeof(GameObject))
            return Child(parent, name).gameObject;
        if (t == typeof(Transform))
            return Child(parent, name);
        // Beyond MaxDepth, and for abstract component types, the later checks match nothing and
        // the field stays null.
        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && depth < MaxDepth)
            return Widget(t, Child(parent, name).gameObject, inPrefab, depth + 1);
        if (typeof(ScriptableObject).IsAssignableFrom(t))
            return Resources.Load(t.Name, t) ?? Resources.Load("Configs/" + t.Name.Replace("Config", ""), t);
        if (t == typeof(Sprite))
            return Host.Placeholder<Sprite>(name);
        if (t == typeof(AudioClip))
            return Host.Placeholder<AudioClip>(name);
        if (t == typeof(Sprite[]))
            return Sprites(name);
        if (t == typeof(List<Sprite>))
            return new List<Sprite>(Sprites(name));
        // Other arrays become empty arrays rather than null.
        if (t.IsArray)
            return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type item = t.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(t);
            // Lists of screens or non-components are created empty. Lists of components get
            // ListSize children while depth allows.
            bool widgets = typeof(Component).IsAssignableFrom(item) && !item.IsAbstract && !item.IsSubclassOf(typeof(UIViewController));
            int count = widgets && depth < MaxDepth ? ListSize : 0;
            for (int i = 0; i < count; i++)
                list.Add(Widget(item, Child(parent, name + "_" + i).gameObject, inPrefab, depth + 1));
            return list;
        }
        // A [Serializable] class with a parameterless constructor, public or not, is created
        // blank. Any other type stays null.
        if (t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            return Activator.CreateInstance(t, true);
        return null;
    }

    static Sprite[] Sprites(string name)
    {
        Sprite[] sprites = new Sprite[SpriteListSize];
        for (int i = 0; i < sprites.Length; i++)
            sprites[i] = Host.Placeholder<Sprite>(name + "_" + i);
        return sprites;
    }

    static Component Widget(Type t, GameObject go, bool inPrefab, int depth)
    {
        // A SpriteRenderer gets a placeholder named after its object. The game's own
        // MonoBehaviours are filled recursively at the depth passed in.
        Component c = go.AddComponent(t);
        if (c is SpriteRenderer)
            ((SpriteRenderer)c).sprite = Host.Placeholder<Sprite>(go.name);
        if (c is MonoBehaviour && t.Assembly == game)
            Fill(c, inPrefab, depth);
        return c;
    }

    // A list-item prefab (a button prefab gets a Text child for its label).
    static Component Prefab(Type t, string name, int depth)
    {
        // RectTransform makes the prefab a UI object. Its component is built one level deeper than
        // the caller's depth.
        GameObject go = Host.MakePrefab(new GameObject(name));
        go.AddComponent<RectTransform>();
        Component c = Widget(t, go, true, depth + 1);
        if (c is Button)
            Child(go.transform, "Text").gameObject.AddComponent<Text>();
        return c;
    }

    // The scene's click wiring: a Button or Toggle field calls its owner's On<FieldName>(), or the handler
    // that `handlers` names; a button keeps its listener in the clones of a prefab.
    static void Listen(Component owner, string field, object widget)
    {
        // For example, field "playButton" maps to "OnPlayButton", while "buyButton" uses the
        // table's "OnBuyBtnPressed".
        string name;
        if (!handlers.TryGetValue(field, out name))
            name = "On" + char.ToUpper(field[0]) + field.Substring(1);
        // This GetMethod overload finds only public parameterless methods. A handler that is
        // private or takes arguments is never wired.
        MethodInfo handler = owner.GetType().GetMethod(name, Type.EmptyTypes);
        if (handler == null)
            return;
        if (widget is Button)
            Host.AddPersistentListener(((Button)widget).onClick, owner, name);
        else if (widget is Toggle)
            ((Toggle)widget).onValueChanged.AddListener(on => handler.Invoke(owner, null));
    }

    static Transform Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale as created.
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    // Scene roots are built inactive and woken together, as a loaded scene is.
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static void Activate()
    {
        // Roots wake in the order they were made.
        foreach (GameObject go in roots)
            go.SetActive(true);
        // Clearing roots leaves the next build starting empty.
        roots.Clear();
    }
}
