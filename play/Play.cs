// The engine's part: builds the scene in code, runs the installers and injection, steps the
// fixed-time loop, and turns typed commands into clicks and touches, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class Play
{
    /// <summary>
    /// Each entry splits into a panel, a button under that panel and a public UIcontroller method
    /// that Do calls by reflection; four panels share the button name back.
    /// </summary>
    static readonly string[] Buttons =
    {
        "Main_Panel start OnStartButtonClick", "Main_Panel points OnPointsButtonClick",
        "Main_Panel settings OnSettingsButtonClick", "Game_Panel pause OnPauseButtonClick",
        "Menu_Panel continue OnContinueButtonClick", "Menu_Panel menu OnBackToMainFromGameButtonClick",
        "Settings_Panel sound OnSoundButtonClick", "Settings_Panel back OnBackToMainButtonClick",
        "Points_Panel back OnBackToMainButtonClick", "Death_Panel back OnBackToMainButtonClick"
    };

    public readonly UIcontroller ui;
    public readonly GameController game;
    public readonly PlayerController player;
    public readonly SoundController sound;
    readonly Dictionary<GameObject, string> handlers = new();

    public Play()
    {
        // GameObject.all and Time.timeScale are static, so without this reset a later Play in the
        // same process would keep the earlier scene and any time scale of 0 left by a pause.
        GameObject.all.Clear();
        Time.timeScale = 1;
        var uiObject = new GameObject("UI");
        ui = uiObject.AddComponent<UIcontroller>();
        foreach (var name in "Main Menu Game Settings Points Death".Split())
            Child(uiObject, name + "_Panel").tag = name is "Settings" or "Points" or "Death" ? "panel" : "Untagged";
        // Panel finds these panels by name among the UI's children; a missing one gives null and
        // the call throws.
        ui.points = Label("Game_Panel", "points");
        ui.got_points = Label("Death_Panel", "got_points");
        ui.max_points = Label("Death_Panel", "max_points");
        ui.max_score = Label("Points_Panel", "max_score");
        foreach (var button in Buttons.Select(b => b.Split()))
            handlers[Child(Panel(button[0]), button[1])] = button[2];

        var playerObject = new GameObject("Player") { tag = "player" };
        player = playerObject.AddComponent<PlayerController>();
        playerObject.AddComponent<Rigidbody2D>();
        playerObject.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        // Inactive, so Engine.Start passes it over and its Start waits until it is active.
        playerObject.SetActive(false);

        var soundObject = new GameObject("Sound");
        sound = soundObject.AddComponent<SoundController>();
        sound.Sound = soundObject.AddComponent<AudioSource>();
        sound.jumpSound = new AudioClip { name = "jump" };
        sound.deathSound = new AudioClip { name = "death" };

        game = new GameObject("Game").AddComponent<GameController>();

        var pillar = new GameObject("Pillar") { tag = "pillar" };
        // Outside the scene list it works as a prefab: no frame, physics step or tag search sees
        // it, yet it is still injected below and copied by Instantiate.
        GameObject.all.Remove(pillar);
        pillar.AddComponent<PillarController>();
        // Solid boxes 200 tall centred at ±101.5 end at ±1.5, leaving a gap from -1.5 to 1.5 that
        // the 1-by-3 trigger fills.
        Box(pillar, 101.5f, 200, false);
        Box(pillar, -101.5f, 200, false);
        Box(pillar, 0, 3, true);

        var config = new GameConfig
        {
            speed = 0.04f, jumpPower = 300, distanceBetweenPillars = 6, distanceToDestroy = -8,
            randomRangeMin = -1.5f, randomRangeMax = 1.5f
        };
        var soInstaller = new SoInstaller();
        Serialize(soInstaller, "_config", config);
        Serialize(soInstaller, "_pillarPrefab", pillar);
        var gameInstaller = new GameObject("SceneContext").AddComponent<GameInstaller>();

        var container = new DiContainer();
        container.BindInstance(game);
        container.BindInstance(ui);
        container.BindInstance(sound);
        container.BindInstance(player);
        // Both installers fill the one container that already holds the four scene instances;
        // AsSingle objects are created and injected only when first resolved.
        soInstaller.Container = gameInstaller.Container = container;
        soInstaller.InstallBindings();
        gameInstaller.InstallBindings();
        // Instantiate copies components field by field, so pillar clones carry the references
        // injected into the prefab here.
        foreach (var g in GameObject.all.Append(pillar))
            foreach (var b in g.components.OfType<MonoBehaviour>())
                container.Inject(b);
        uiObject.SendMessage("OnValidate");
        Engine.Start();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    GameObject Panel(string name) => ui.transform.Find(name).gameObject;

    Text Label(string panel, string name) => Child(Panel(panel), name).AddComponent<Text>();

    static void Box(GameObject g, float y, float height, bool trigger)
    {
        var box = g.AddComponent<Collider2D>();
        box.offset = new Vector2(0, y);
        box.size = new Vector2(1, height);
        box.isTrigger = trigger;
    }

    /// <summary>
    /// Needs a non-public instance field of exactly that name on the object's own type; otherwise
    /// GetField gives null and SetValue throws.
    /// </summary>
    static void Serialize(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

    static void Steps(int n)
    {
        for (int i = 0; i < n; i++)
            Engine.Frame();
    }

    public string Do(string line)
    {
        var words = line.Trim().Split(' ');
        // A missing or non-numeric count gives 1: step 5 runs 5 frames, while step or step x runs
        // one.
        int n = words.Length > 1 && int.TryParse(words[1], out var count) ? count : 1;
        // Same-named buttons on a shown panel sort first, since false orders before true, so back
        // picks the open panel's button.
        var button = handlers.Keys.Where(b => b.name == words[0]).OrderBy(b => !b.activeInHierarchy).FirstOrDefault();
        if (words[0] == "click")
        {
            Input.mouseButtonDown = 1;
            Steps(1);
            Input.mouseButtonDown = -1;
        }
        else if (words[0] == "touch")
        {
            Input.touchCount = 1;
            // Began for the first frame, Stationary for the other n-1, then no touch; touch 3 is
            // one starting frame and two held ones.
            Input.touch.phase = TouchPhase.Began;
            Steps(1);
            Input.touch.phase = TouchPhase.Stationary;
            Steps(n - 1);
            Input.touchCount = 0;
        }
        else if (words[0] == "step")
            Steps(n);
        else if (button == null)
            return "commands: start, points, settings, pause, continue, menu, sound, back, click, touch N, step N, quit";
        else if (!button.activeInHierarchy)
            return words[0] + ": its button is not on the screen";
        else
            typeof(UIcontroller).GetMethod(handlers[button]).Invoke(ui, null);
        return Screen();
    }

    /// <summary>
    /// One line per shown UI panel listing its Text children as name=text, such as Death_Panel
    /// got_points=1 max_points=1, then the active player's y, every active pillar and a played
    /// sound.
    /// </summary>
    public string Screen()
    {
        var s = new StringBuilder();
        foreach (var panel in ui.transform.children.Select(c => c.gameObject).Where(p => p.activeInHierarchy))
            s.AppendLine(panel.name + string.Concat(panel.transform.children.Select(c => c.GetComponent<Text>())
                .Where(t => t != null).Select(t => $" {t.gameObject.name}={t.text}")));
        if (player.gameObject.activeInHierarchy)
            s.AppendLine($"player y={player.transform.position.y:0.00}");
        foreach (var p in GameObject.FindGameObjectsWithTag("pillar"))
            s.AppendLine($"pillar x={p.transform.position.x:0.00} y={p.transform.position.y:0.00}");
        if (sound.Sound.played != null)
            s.AppendLine("sound: " + sound.Sound.played.name);
        // Cleared once read, so each clip appears in one screen only.
        sound.Sound.played = null;
        return s.ToString().TrimEnd();
    }

    public static void Main()
    {
        var play = new Play();
        Console.WriteLine(play.Screen());
        for (string line; (line = Console.ReadLine()) != null && line != "quit";)
            Console.WriteLine(play.Do(line));
    }
}
