// The host's part, standing in for the Unity editor's scenes and prefabs: each is laid out here as plain
// GameObjects holding the game's components, registered by the names the code loads. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Layout
{
    /// <summary>
    /// Fills the two tables the host reads by name: EngineLoop.scenes maps each scene name to a
    /// builder, and Resources.assets maps each asset name to a factory. It must run before the
    /// first scene loads, because the scene builders and the Player factory call Resources.Load for
    /// prefabs such as RoomButton, SolidPlanet and Skill/WarpDrive.
    /// </summary>
    public static void Register()
    {
        EngineLoop.scenes["StartScene"] = StartScene;
        EngineLoop.scenes["LobbyScene"] = LobbyScene;
        EngineLoop.scenes["RoomScene"] = RoomScene;
        // Keys are the exact strings passed to Resources.Load and PhotonNetwork.Instantiate, such
        // as Player, Mothership, Gatekeeper and SolidPlanet spawned by GameSceneManager. The three
        // skills differ in type, metal cost (2, 0 and 10) and description, whose {0} and {1} slots
        // stay unformatted here.
        var prefabs = new Dictionary<string, Func<UnityEngine.Object>>
        {
            ["RoomButton"] = RoomButton, ["Line"] = () => Ui("Line", null, typeof(Image)),
            ["Player"] = Player, ["PlanetManagementUnit"] = PlanetManagementUnit,
            ["Mothership"] = Character<MothershipController>, ["Gatekeeper"] = Character<GatekeeperController>,
            ["PathfinderShip"] = Character<PathfinderShipController>, ["WarpShadow"] = WarpShadow,
            ["SolidPlanet"] = Planet<SolidPlanetController>, ["NeutronStar"] = Planet<NeutronStarController>,
            ["Bullet"] = Bullet, ["WideExploreCircle"] = WideExploreCircle,
            ["Skill/WarpDrive"] = () => Skill<WarpDrive>(SkillTemplate.SkillType.Moving, 2, "Warp drive <color=#{0}>Lv{1}</color>: hold to charge, release to jump"),
            ["Skill/WideExplore"] = () => Skill<WideExplore>(SkillTemplate.SkillType.Exploring, 0, "Wide explore <color=#{0}>Lv{1}</color>: finds the planets around the ship"),
            ["Skill/PathfinderShip"] = () => Skill<PathfinderShip>(SkillTemplate.SkillType.Unit, 10, "Pathfinder ship <color=#{0}>Lv{1}</color>: a scout under your control"),
            ["Building/MiningUpgrade"] = MiningUpgrade,
        };
        // Each character sprite is keyed as Image/ plus its prefab's name. C# gives the foreach
        // variable a fresh copy per iteration, so each lambda names its sprite after its own
        // entry, not the last one.
        foreach (string name in new[] { "Mothership", "Gatekeeper", "PathfinderShip", "WarpShadow" })
            prefabs["Image/" + name] = () => new Sprite { name = name };
        foreach (var pair in prefabs)
            Resources.assets[pair.Key] = pair.Value;
    }

    // A new run: no objects, no connection, no players.
    public static void Reset()
    {
        // Static state outlives scenes, so playerPair and GatekeeperController.instance are
        // cleared here; otherwise they would still point at the previous run's objects.
        // LocalPlayer becomes a new Player object, and IsMine and playerPair compare by that
        // object, so nothing tied to the old one counts as local.
        EngineLoop.Reset();
        PhotonNetwork.IsConnected = false;
        PhotonNetwork.LocalPlayer = new Photon.Realtime.Player();
        PhotonNetwork.cloudRooms.Clear();
        PlayerController.playerPair.Clear();
        GatekeeperController.instance = null;
    }

    // Steps frames until the condition holds (at most maxFrames), printing each scene as it loads.
    public static bool StepUntil(Func<bool> condition, int maxFrames = 500)
    {
        // The condition is checked before each frame, so one that already holds steps nothing, and
        // at most maxFrames frames run (500 by default). A scene change is spotted by comparing
        // names around a single Step, so reloading a scene under the same name prints nothing. The
        // result is the condition checked once more, false only when it still fails after the last
        // frame.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            string scene = EngineLoop.sceneName;
            EngineLoop.Step();
            if (scene != EngineLoop.sceneName)
                Console.WriteLine("scene: " + EngineLoop.sceneName);
        }
        return condition();
    }

    // An animator state of the planet sending its update events, as the engine plays it through OnStateCallBack.
    public static void Play(PlanetController planet, params string[] updateEvents)
    {
        // Enter and exit lists are empty arrays, not null. Only OnStateUpdate is called, once,
        // with a default AnimatorStateInfo and layer 0, so each Play call runs the listed events
        // again.
        var state = new OnStateCallBack { stateEnterEvent = new string[0], stateUpdateEvent = updateEvents, stateExitEvent = new string[0] };
        state.OnStateUpdate(planet.planetAnimator, new AnimatorStateInfo(), 0);
    }

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Runs the onClick listeners of the button found under that name, which must be one the scene
    /// builders give, such as Register or CreateRoom.
    /// </summary>
    public static void Click(string buttonName) => Find<Button>(buttonName).onClick.Invoke();

    /// <summary>
    /// Components arrive as runtime Type values, so the generic AddComponent&lt;T&gt; is closed
    /// over each type by reflection and invoked. They are added in the order listed, and the object
    /// is parented only when a parent is given.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        foreach (Type type in components)
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
        return go;
    }

    static T Child<T>(string name, Transform parent) where T : Component => Ui(name, parent, typeof(T)).GetComponent<T>();

    static void StartScene()
    {
        // The input fields and the tips text become children stored in the manager's fields; the
        // buttons are reached only through their listeners. Run.cs finds Register and Login by
        // these child names.
        var manager = Ui("StartSceneManager", null, typeof(PhotonView), typeof(StartSceneManager)).GetComponent<StartSceneManager>();
        manager.playerAccountInputField = Child<TMP_InputField>("Account", manager.transform);
        manager.playerPasswordInputField = Child<TMP_InputField>("Password", manager.transform);
        manager.actionTipsText = Child<TextMeshProUGUI>("ActionTips", manager.transform);
        Child<Button>("Register", manager.transform).onClick.AddListener(manager.OnClickRegister);
        Child<Button>("Login", manager.transform).onClick.AddListener(manager.OnClickLogin);
        Child<Button>("JoinTestAsMothership", manager.transform).onClick.AddListener(manager.OnClickJoinTestAsMothership);
        Child<Button>("JoinTestAsGatekeeper", manager.transform).onClick.AddListener(manager.OnClickJoinTestAsGatekeeper);
    }

    static void LobbyScene()
    {
        var manager = Ui("LobbySceneManager", null, typeof(PhotonView), typeof(LobbySceneManager)).GetComponent<LobbySceneManager>();
        manager.inputRoomName = Child<TMP_InputField>("RoomName", manager.transform);
        // RoomListTop is an empty child. roomButton is the RoomButton prefab, so Register must
        // have filled Resources.assets before this scene is built.
        manager.roomListTop = Ui("RoomListTop", manager.transform);
        manager.roomButton = Resources.Load<GameObject>("RoomButton");
        manager.roomButtonDistance = 60;
        manager.score = Child<TextMeshProUGUI>("Score", manager.transform);
        Child<Button>("CreateRoom", manager.transform).onClick.AddListener(manager.OnClickCreateRoom);
        Child<Button>("Refresh", manager.transform).onClick.AddListener(manager.OnClickRefresh);
    }

    static GameObject RoomButton()
    {
        GameObject button = Ui("RoomButton", null, typeof(Button));
        button.tag = "room";
        Child<TextMeshProUGUI>("Text", button.transform);
        return button;
    }

    // Neutral planets and a neutron star, under the GameSceneManager that starts the game.
    static void RoomScene()
    {
        Transform manager = Ui("GameSceneManager", null, typeof(GameSceneManager)).transform;
        // Three neutral solid planets at (6,0), (-6,4) and (0,8) and a neutron star at (10,10),
        // all under the manager. The home planet GameSceneManager spawns at (0,-3) sits apart from
        // these.
        foreach (Vector3 position in new[] { new Vector3(6, 0, 0), new Vector3(-6, 4, 0), new Vector3(0, 8, 0) })
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SolidPlanet"), position, Quaternion.identity, manager);
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("NeutronStar"), new Vector3(10, 10, 0), Quaternion.identity, manager);
    }

    static GameObject Player()
    {
        // PhotonView is on the same object because PlayerController.Awake reads photonView.Owner
        // to register itself in playerPair.
        GameObject go = Ui("Player", null, typeof(PhotonView), typeof(PlayerController), typeof(AIController), typeof(Animator), typeof(AudioSource));
        var player = go.GetComponent<PlayerController>();
        player.aiController = go.GetComponent<AIController>();
        player.playerAnimator = go.GetComponent<Animator>();
        player.clientAudioSource = go.GetComponent<AudioSource>();
        player.clientCamera = Child<Camera>("Camera", go.transform);
        player.descriptionFrame = Ui("DescriptionFrame", go.transform);
        Child<TextMeshProUGUI>("Text", player.descriptionFrame.transform);
        player.descriptionFrame.SetActive(false);
        GameObject skillPanel = Ui("SkillPanel", go.transform);
        player.skillPanelContent = Ui("SkillPanelContent", skillPanel.transform);
        player.planetManagementPanel = Ui("PlanetManagementPanel", go.transform);
        // The field holds the loaded prefab's component; RefreshData clones it under
        // planetManagementPanel once per known planet.
        player.planetManagementUnitPrefab = Resources.Load<GameObject>("PlanetManagementUnit").GetComponent<PlanetManagementUnitController>();
        var tree = Child<TechnologyTree>("TechnologyTree", go.transform);
        tree.selfPlayerController = player;
        // This order fixes the indexes OnClickPanelButton takes: 0 shows the skill panel, 1 the
        // planet panel and 2 the technology tree, hiding the other two.
        player.panelList = new List<GameObject> { skillPanel, player.planetManagementPanel, tree.gameObject };
        // Both buttons act on player.targetPlanet, which this builder never sets, so one must be
        // chosen before either is clicked.
        Child<Button>("CoexistButton", player.planetManagementPanel.transform).onClick.AddListener(player.OnClickCoexistButton);
        Child<Button>("BreakdownButton", player.planetManagementPanel.transform).onClick.AddListener(player.OnClickBreakdownButton);
        // InputButton1 goes at x 1500 and InputButton2 at x 1700, both at y 150. SkillInputButton
        // measures drags from this position.
        for (int i = 0; i < 2; i++)
        {
            GameObject button = Ui("InputButton" + (i + 1), go.transform, typeof(SkillInputButton));
            button.transform.position = new Vector3(1500 + i * 200, 150, 0);
            Child<Image>("Icon", button.transform);
            player.inputControlButtonList.Add(button);
        }

        // Each technology takes its display name first, then one description per level: warp has
        // three levels and explore has two.
        TechnologyTemplate warp = Technology("WarpTechnology", tree, new Vector3(200, 800, 0), "Warp technology", "Lv1: Warp drive", "Lv2: longer jumps", "Lv3: longer jumps");
        TechnologyTemplate explore = Technology("ExploreTechnology", tree, new Vector3(600, 600, 0), "Explore technology", "Lv1: Wide explore, Pathfinder ship, Mining upgrade", "Lv2: wider explore, better mining");
        // The link is recorded from both ends, with explore listing warp before it and warp
        // listing explore after it.
        warp.postTechnologyList.Add(explore);
        explore.preTechnologyList.Add(warp);
        // Each requirement ties a skill or building prefab to a list of technology levels, for
        // example 1, 2 and 3 for warp drive but only 1 for the pathfinder ship.
        warp.skillRequirementList.Add(new SkillUpgradeRequirement { getSkill = Resources.Load<GameObject>("Skill/WarpDrive").GetComponent<SkillTemplate>(), requiredTechnologyLevelList = new List<int> { 1, 2, 3 } });
        explore.skillRequirementList.Add(new SkillUpgradeRequirement { getSkill = Resources.Load<GameObject>("Skill/WideExplore").GetComponent<SkillTemplate>(), requiredTechnologyLevelList = new List<int> { 1, 2 } });
        explore.skillRequirementList.Add(new SkillUpgradeRequirement { getSkill = Resources.Load<GameObject>("Skill/PathfinderShip").GetComponent<SkillTemplate>(), requiredTechnologyLevelList = new List<int> { 1 } });
        explore.planetBuildingRequirementList.Add(new PlanetBuildingUpgradeRequirement { getPlanetBuilding = Resources.Load<GameObject>("Building/MiningUpgrade").GetComponent<PlanetBuildingTemplate>(), requiredTechnologyLevelList = new List<int> { 1, 2 } });
        return go;
    }

    static TechnologyTemplate Technology(string name, TechnologyTree tree, Vector3 position, params string[] descriptions)
    {
        // Each node is an Image under the tree and starts with empty lists, so Player can Add
        // links and requirements straight away; lineUIPrefab is the Line prefab.
        var technology = Ui(name, tree.transform, typeof(Image), typeof(TechnologyTemplate)).GetComponent<TechnologyTemplate>();
        technology.transform.position = position;
        technology.lineUIPrefab = Resources.Load<GameObject>("Line");
        technology.preTechnologyList = new List<TechnologyTemplate>();
        technology.postTechnologyList = new List<TechnologyTemplate>();
        technology.skillRequirementList = new List<SkillUpgradeRequirement>();
        technology.planetBuildingRequirementList = new List<PlanetBuildingUpgradeRequirement>();
        technology.descriptionStringList = new List<string>(descriptions);
        return technology;
    }

    static GameObject Skill<T>(SkillTemplate.SkillType type, int metalCost, string description) where T : SkillTemplate
    {
        // The object, its icon sprite and its sound clip all take the type name, so WarpDrive
        // yields an object, sprite and clip named WarpDrive.
        T skill = Ui(typeof(T).Name, null, typeof(T)).GetComponent<T>();
        Child<Image>("Icon", skill.transform).sprite = new Sprite { name = typeof(T).Name };
        skill.skillSound = new AudioClip { name = typeof(T).Name };
        skill.skillType = type;
        skill.metalCost = metalCost;
        // Every skill starts at level 1; only a warp drive also gets a jump interval of 3.
        skill.level = 1;
        skill.descriptionString = description;
        if (skill is WarpDrive warpDrive)
            warpDrive.jumpInterval = 3;
        return skill.gameObject;
    }

    static GameObject MiningUpgrade()
    {
        GameObject go = Ui("MiningUpgrade", null, typeof(MiningUpgrade));
        go.GetComponent<MiningUpgrade>().level = 1;
        return go;
    }

    static GameObject PlanetManagementUnit()
    {
        var unit = Ui("PlanetManagementUnit", null, typeof(Image), typeof(PlanetManagementUnitController)).GetComponent<PlanetManagementUnitController>();
        unit.planetIconbackground = unit.GetComponent<Image>();
        unit.planetIcon = Child<Image>("Icon", unit.transform);
        unit.buildingFrame = Ui("BuildingFrame", unit.transform);
        unit.planetNameText = Child<TextMeshProUGUI>("Name", unit.transform);
        return unit.gameObject;
    }

    static GameObject Character<T>() where T : CharacterController
    {
        // Dropping Controller from the type name turns MothershipController into Mothership, the
        // same string as its prefab key and its Image/ sprite key.
        string name = typeof(T).Name.Replace("Controller", "");
        GameObject go = Ui(name, null, typeof(PhotonView), typeof(T), typeof(SpriteRenderer), typeof(Collider2D));
        go.tag = "Character";
        T character = go.GetComponent<T>();
        // Every character type starts with hp 100 and speed 5.
        character.hp = 100;
        character.speed = 5;
        go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        character.characterCamera = Child<Camera>("Camera", go.transform);
        character.attackDirectionObject = Ui("AttackDirection", go.transform);
        character.attackArrowObject = Ui("AttackArrow", character.attackDirectionObject.transform);
        character.attackArrowObject.SetActive(false);
        // The warning range child points back at the character so its triggers reach
        // OnWarningRangeTriggerEnter.
        Child<CharacterWarningRangeController>("WarningRange", go.transform).selfCharacterController = character;
        if (character is MothershipController mothership)
        {
            mothership.movingDirectionObject = Ui("MovingDirection", go.transform);
            mothership.movingGasObject = Ui("MovingGas", mothership.movingDirectionObject.transform);
            mothership.movingGasObject.SetActive(false);
        }
        return go;
    }

    static GameObject WarpShadow()
    {
        GameObject go = Ui("WarpShadow", null, typeof(PhotonView), typeof(WarpShadowController), typeof(SpriteRenderer), typeof(Collider2D));
        go.tag = "Character";
        go.GetComponent<WarpShadowController>().existTime = 1;
        return go;
    }

    static GameObject Planet<T>() where T : PlanetController
    {
        // Named as in Character, so SolidPlanetController gives SolidPlanet. Each planet starts
        // with hpMax 100 and miningSpeed 5, and its canvas holds the name text, hp bar and a
        // button wired to OnClickPlanetButton.
        GameObject go = Ui(typeof(T).Name.Replace("Controller", ""), null, typeof(PhotonView), typeof(T), typeof(SpriteRenderer), typeof(Animator), typeof(Collider2D));
        T planet = go.GetComponent<T>();
        planet.hpMax = 100;
        planet.miningSpeed = 5;
        planet.planetAnimator = go.GetComponent<Animator>();
        go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = go.name };
        planet.planetUICanvas = Child<Canvas>("Canvas", go.transform);
        planet.controllerNameText = Child<TextMeshPro>("NameText", planet.planetUICanvas.transform);
        planet.hpBar = Ui("HpBar", planet.planetUICanvas.transform);
        Child<Button>("PlanetButton", planet.planetUICanvas.transform).onClick.AddListener(planet.OnClickPlanetButton);
        planet.attackDirectionObject = Ui("AttackDirection", go.transform);
        Child<PlanetWarningRangeController>("WarningRange", go.transform).selfPlanetController = planet;
        return go;
    }

    static GameObject Bullet()
    {
        GameObject go = Ui("Bullet", null, typeof(PhotonView), typeof(BulletController), typeof(Collider2D));
        // BulletController moves a bullet by attackVector times 10 per second of frame time.
        go.GetComponent<BulletController>().speed = 10;
        go.GetComponent<BulletController>().damage = 10;
        return go;
    }

    /// <summary>
    /// The SkillEntity on this object adds each planet its trigger touches to its player's list.
    /// </summary>
    static GameObject WideExploreCircle() => Ui("WideExploreCircle", null, typeof(PhotonView), typeof(SkillEntity), typeof(Animator), typeof(Collider2D));
}
