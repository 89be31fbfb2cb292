// The host's part: the town scene, built in code with the objects and fields that the scripts of
// src/ expect, as a level designer would have set them. Art is blank placeholders.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A new Town is built on every load of the scene. Its fields are the handles the host reads and
/// that a design callback may change before anything awakes.
/// </summary>
public class Town
{
    public const string SceneName = "Town";
    /// <summary>
    /// MailLayer marks the mail prefabs and is the player's raycast mask. PlayerLayer is the
    /// neighbour's target layer. CarLayer marks the car. As masks these are 1 &lt;&lt; 6 = 64 and 1
    /// &lt;&lt; 7 = 128.
    /// </summary>
    public const int MailLayer = 6, PlayerLayer = 7, CarLayer = 8;

    /// <summary>
    /// Set inside the scene's build callback, so each load replaces it before any behaviour awakes.
    /// </summary>
    public static Town Current { get; private set; }

    // Assets, made once before any scene loads and kept across loads.
    public static readonly GameObject[] MailPrefabs, HousePrefabs;
    static readonly GameObject DogHousePrefab;
    /// <summary>
    /// The host reports the end screen by these sprites' names.
    /// </summary>
    static readonly Sprite Win = new Sprite { name = "win" }, GameOver = new Sprite { name = "game over" };

    public GameObject Player, HelpScreen1, HelpScreen2, Car, Neighbour, LostItemUI;
    public StartMenu Menu;
    public EndScreen End;
    public Mailbox[] Mailboxes;
    public NoSpawnZone[] Zones;
    public DogHouseGenerator[] Plots;
    public SightGenerator Watcher;
    public Text Clock;
    public Image Crosshair, SeenMeter, StaminaBar, WatcherBar;
    public Material LampGlow;

    static Town()
    {
        string[] letters = { "Postcard", "Envelope", "Parcel", "Letter" }, gifts = { "Teddy", "Kite", "Ball", "Book" };
        // Letters and gifts pair by index, so the Postcard carries the Teddy and the Letter the
        // Book. Each letter is a 0.5 mass box of 0.8 by 0.2 by 0.8 on the mail layer. Its gift is
        // a separate object whose body ignores gravity.
        MailPrefabs = letters.Select((letter, i) =>
        {
            var gift = new GameObject(gifts[i]);
            Add<Rigidbody>(gift, ("useGravity", false));
            var mail = new GameObject(letter) { layer = MailLayer };
            Add<Mail>(mail, ("gift", gift));
            Add<Rigidbody>(mail, ("mass", 0.5f));
            Add<Collider>(mail, ("size", new Vector3(0.8f, 0.2f, 0.8f)));
            return mail;
        }).ToArray();
        // Each house prefab has only a renderer whose material carries the house's name.
        HousePrefabs = new[] { "HouseOne", "HouseTwo", "HouseThree" }.Select(house =>
        {
            var prefab = new GameObject(house);
            Add<MeshRenderer>(prefab, ("material", new Material { name = house }));
            return prefab;
        }).ToArray();
        DogHousePrefab = new GameObject("DogHouse");
        Add<MeshRenderer>(DogHousePrefab, ("material", new Material { name = "DogHouse" }));
    }

    /// <summary>Registers the scene, built with the design changes given, and loads it.</summary>
    public static void Load(Action<Town> design = null)
    {
        // The build callback keeps the design it was given. Any later LoadScene of this name
        // rebuilds the town with the same changes and replaces Current.
        SceneManager.AddScene(SceneName, () => Current = Build(design));
        SceneManager.LoadScene(SceneName);
    }

    /// <summary>
    /// This finds public and private instance fields declared on the component's own class. A name
    /// that is not found makes GetField return null, so the call throws.
    /// </summary>
    public static void Set(Component component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);

    /// <summary>
    /// T must match the field's type, or the cast throws.
    /// </summary>
    public static T Get<T>(Component component, string field) =>
        (T)component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);

    /// <summary>Adds a component and sets its fields by name, as the engine's loader does.</summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component, new()
    {
        // Fields are set right after the component is added. Engine.Load awakes the scene only
        // after the build returns, so every field is in place before Awake.
        T component = go.AddComponent<T>();
        foreach ((string field, object value) in fields)
            Set(component, field, value);
        return component;
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the parent's frame, so the position below is local. The mailbox's
        // SpawnPoint at (0, 0.3, 0.8) lies relative to its box.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Pictures start disabled unless shown is true, as the HUD bars stay hidden until the scripts
    /// enable them.
    /// </summary>
    static Image Picture(string name, Transform parent, bool shown = false) => Add<Image>(Make(name, Vector3.zero, parent), ("enabled", shown));

    static Texture[] Textures(params string[] names) => names.Select(name => new Texture { name = name }).ToArray();

    static Town Build(Action<Town> design)
    {
        var town = new Town();
        // MailManager and LevelManager wake before the mailboxes, which read them in Awake.
        Add<MailManager>(new GameObject("MailManager"), ("typesOfMail", MailPrefabs));
        // Only the object is made here, to fix its place in the wake order. Its LevelManager is
        // added further down, once the menu, end screen and timer it needs exist.
        GameObject levelObject = new GameObject("LevelManager");

        Transform canvas = Make("Canvas", new Vector3(0, 100, 0)).transform;
        town.Crosshair = Picture("Crosshair", canvas);
        GameObject clock = Make("Clock", Vector3.zero, canvas);
        // The clock's Text and the Timer share one object, and the Timer writes its time into that
        // Text.
        town.Clock = Add<Text>(clock);
        Timer timer = Add<Timer>(clock, ("timerText", town.Clock));
        town.SeenMeter = Picture("SeenMeter", canvas);
        town.StaminaBar = Picture("StaminaBar", canvas);

        // The player is made before the camera, so that it moves before the camera follows it.
        town.Player = Make("Player", new Vector3(0, 1, 0));
        town.Player.tag = "Player";
        town.Player.layer = PlayerLayer;
        // The camera is a separate object at eye height 1.6. CameraFollow keeps it on the player.
        GameObject mainCamera = Make("Main Camera", new Vector3(0, 1.6f, 0));
        mainCamera.tag = "MainCamera";
        Camera camera = Add<Camera>(mainCamera);
        // A 2-high box puts the ground at half its height, so the player's centre at y = 1 already
        // rests on the ground.
        Rigidbody body = Add<Rigidbody>(town.Player, ("mass", 10f));
        Add<Collider>(town.Player, ("size", new Vector3(1, 2, 1)));
        MovementController movement = Add<MovementController>(town.Player, ("MoveSpeed", 5f), ("SprintSpeed", 8f), ("rb", body),
            ("staminaUI", town.StaminaBar), ("staminaBG", Picture("StaminaBG", canvas)), ("playerCamera", camera));
        Add<CharacterInteractions>(town.Player, ("objectRotSpeed", 50f), ("raycastLayerMask", (LayerMask)(1 << MailLayer)));
        Add<Player>(town.Player, ("seenHUD", town.SeenMeter), ("seenBG", Picture("SeenBG", canvas)));
        Add<CameraFollow>(mainCamera, ("target", town.Player.transform));

        GameObject helpObject = Make("HelpScreens", Vector3.zero, canvas);
        town.HelpScreen1 = Make("HelpScreen1", Vector3.zero, helpObject.transform, false);
        town.HelpScreen2 = Make("HelpScreen2", Vector3.zero, helpObject.transform, false);
        // The help screens both start hidden, and they hold the movement controller. The menu gets
        // them, so starting the game can lead into them.
        HelpScreens help = Add<HelpScreens>(helpObject, ("helpScreen1", town.HelpScreen1), ("helpScreen2", town.HelpScreen2), ("playerMovement", movement));

        GameObject menu = Make("StartMenu", Vector3.zero, canvas);
        // Only MainUI starts active among the menu's screens. Program reads which sub-screen is
        // active to name what is shown.
        town.Menu = Add<StartMenu>(menu, ("mainUI", Make("MainUI", Vector3.zero, menu.transform)),
            ("howToPlay", Make("HowToPlay", Vector3.zero, menu.transform, false)), ("howToPlay2", Make("HowToPlay2", Vector3.zero, menu.transform, false)),
            ("credits", Make("Credits", Vector3.zero, menu.transform, false)), ("helpscreen", help), ("cursorImage", town.Crosshair));

        GameObject end = Make("EndScreen", Vector3.zero, canvas, false);
        // The end screen starts inactive, but its result picture is enabled, so it shows as soon
        // as the screen opens.
        town.End = Add<EndScreen>(end, ("win", Win), ("gameOver", GameOver), ("resultSprite", Picture("Result", end.transform, true)));
        Add<LevelManager>(levelObject, ("player", town.Player), ("startMenu", menu), ("endScreen", end), ("timer", timer), ("cursorImage", town.Crosshair));

        GameObject audio = new GameObject("AudioManager");
        // All five sources sit on one object. The mixer starts with no values, so GetFloat fails
        // until the scripts set one.
        Add<AudioManager>(audio, ("mixer", new AudioMixer { name = "Mixer" }), ("Music1", Add<AudioSource>(audio)), ("Music2", Add<AudioSource>(audio)),
            ("Footstep", Add<AudioSource>(audio)), ("Impact", Add<AudioSource>(audio)), ("Poof", Add<AudioSource>(audio)));

        town.Car = Make("Car", new Vector3(-4, 0.75f, -10));
        town.Car.layer = CarLayer;
        Add<Collider>(town.Car, ("size", new Vector3(2, 1.5f, 4)));
        Add<Car>(town.Car);
        // The car starts at its first stop and loops a rectangle: north along x = -4 from z = -10
        // to 50, west to x = -20, south, then back east. The NavMeshAgent does the walking.
        Add<MoveTo>(town.Car, ("MoveSpeed", 8f), ("destinations", new[] { new Vector3(-4, 0.75f, -10), new Vector3(-4, 0.75f, 50),
            new Vector3(-20, 0.75f, 50), new Vector3(-20, 0.75f, -10) }.Select(p => Make("CarStop", p).transform).ToArray()));
        Add<NavMeshAgent>(town.Car);
        // The smoke starts inactive and unparented. ParticleFollow holds it for the car.
        GameObject smoke = Make("CarSmoke", Vector3.zero, null, false);
        Add<ParticleSystem>(smoke);
        Add<ParticleFollow>(town.Car, ("Particle", smoke));
        GameObject poof = Make("PoofParticle", Vector3.zero), dust = Make("CarDust", Vector3.zero);
        Add<ParticleSystem>(poof);
        Add<ParticleSystem>(dust);
        Add<ParticleManager>(new GameObject("ParticleManager"), ("PoofParticle", poof), ("CarParticle", dust), ("Car", town.Car));

        town.Neighbour = Make("Neighbour", new Vector3(9, 1, 15));
        Add<Collider>(town.Neighbour, ("size", new Vector3(1, 2, 1)));
        Add<NavMeshAgent>(town.Neighbour, ("speed", 1.5f));
        Add<Animator>(town.Neighbour);
        // The neighbour starts on its first patrol point and walks between z = 15 and z = 25 along
        // x = 9 at speed 1.5.
        Add<Patrol>(town.Neighbour, ("points", new[] { Make("PatrolPoint", new Vector3(9, 1, 15)).transform, Make("PatrolPoint", new Vector3(9, 1, 25)).transform }));
        // The peek bar's canvas rides 1.5 above the neighbour, as its child.
        GameObject bar = Make("WatcherCanvas", new Vector3(0, 1.5f, 0), town.Neighbour.transform);
        town.WatcherBar = Picture("WatcherBar", bar.transform);
        town.Watcher = Add<SightGenerator>(town.Neighbour, ("detectionDistance", 10f), ("chanceOfPeek", 0.25f), ("UICanvas", bar),
            ("imageUI", town.WatcherBar), ("imageBG", Picture("WatcherBG", bar.transform)), ("TargetLayer", (LayerMask)(1 << PlayerLayer)));

        GameObject houses = Make("HouseManager", new Vector3(14, 0, 0));
        // The plots sit at local z 10, 20 and 30 under the HouseManager at x = 14. That puts them
        // at world (14, 0, 10), (14, 0, 20) and (14, 0, 30), in line with the mailboxes.
        town.Plots = new[] { 10, 20, 30 }.Select(z => Add<DogHouseGenerator>(Make("Plot", new Vector3(0, 0, z), houses.transform),
            ("DogHousePrefab", DogHousePrefab), ("DogHouseTextures", Textures("Red", "Blue")))).ToArray();
        Add<HouseManager>(houses, ("HousePrefabs", HousePrefabs), ("HouseOneMaterials", Textures("Brick", "Stone")),
            ("HouseTwoMaterials", Textures("Wood", "Plaster")), ("HouseThreeMaterials", Textures("Siding", "Stucco")));

        GameObject lamp = Make("Lamp", new Vector3(-2, 3, 20));
        // The lamp's material is kept on the town so the host can print the colour ColorChange
        // gives it.
        town.LampGlow = new Material { name = "LampGlow" };
        Add<ColorChange>(lamp, ("matColor", town.LampGlow), ("pointLight", Add<Light>(lamp)));

        town.LostItemUI = Make("LostItemUI", Vector3.zero, canvas);
        // The lost item display puts what it shows under LostItemUI itself. Describe later reads
        // its first child.
        Add<LostItemDisplay>(town.LostItemUI, ("displayPosition", town.LostItemUI.transform), ("UI", town.LostItemUI));

        // Three mailboxes face the pavement, each with a zone on the road that the car passes.
        town.Mailboxes = new[] { 10, 20, 30 }.Select((z, i) =>
        {
            // The mailboxes stand at x = 4 with z 10, 20 and 30. Their 4 by 2 by 4 trigger reaches
            // x = 2 to 6, so the player is prompted within 2 units of each box.
            GameObject box = Make("Mailbox " + (i + 1), new Vector3(4, 1, z));
            box.tag = "Mailbox";
            box.transform.rotation = Quaternion.Euler(0, -90, 0);
            Add<Collider>(box, ("size", new Vector3(4, 2, 4)), ("isTrigger", true));
            return Add<Mailbox>(box, ("minNumMail", 2), ("maxNumMail", 4), ("mailSpawnPosition", Make("SpawnPoint", new Vector3(0, 0.3f, 0.8f), box.transform)),
                ("mailboxUI", Make("Prompt", Vector3.zero, box.transform, false)), ("worldSpaceMarker", Picture("Marker", box.transform)));
        }).ToArray();
        town.Zones = town.Mailboxes.Select(box =>
        {
            // Each zone lies at x = -4, on the car's northbound leg, at its mailbox's z. The
            // 6-long trigger spans 3 units either side of that z.
            GameObject zone = Make("NoSpawnZone", new Vector3(-4, 1, box.transform.position.z));
            Add<Collider>(zone, ("size", new Vector3(4, 2, 6)), ("isTrigger", true));
            return Add<NoSpawnZone>(zone, ("mailbox", box));
        }).ToArray();

        // The design runs after everything is made but before anything awakes, so it can change
        // any field or object.
        design?.Invoke(town);
        return town;
    }
}
