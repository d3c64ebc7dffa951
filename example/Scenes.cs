// The engine's part that a scene file would hold: the two scenes built in code, each object named
// after the field that holds it, and what the player would see of them. Art is left out.
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes in code: Register files a builder under each scene name, and Engine runs
/// it when a LoadScene takes effect, so Register must come first. Each builder makes a fresh
/// Canvas, kept in the shared canvas field, and hangs the scripts' panels and buttons under it. It
/// also fills the scripts' public fields, partly by reflection through Buttons. Click, Joystick and
/// Hit drive the running scene from host commands, and Show reads the live objects and PlayerPrefs
/// back as text.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The current scene's UI root; Show lists only what hangs under it.
    /// </summary>
    static GameObject canvas;

    public static void Register()
    {
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["GamePlay"] = GamePlay;
    }

    /// <summary>
    /// With worldPositionStays false the child keeps a zero local position. A script added later to
    /// an object made inactive here gets no Awake until the object or a parent is switched on.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform, false);
        o.SetActive(active);
        return o;
    }

    static Button MakeButton(string name, GameObject parent) => Make(name, parent).AddComponent<Button>();

    // A button for each named field of the script, under the parent.
    static void Buttons(object script, GameObject parent, params string[] fields)
    {
        // Each button's object takes the field's name, which is what Click matches. A name that is
        // not a public instance field makes GetField return null, and SetValue then throws.
        foreach (var f in fields) script.GetType().GetField(f).SetValue(script, MakeButton(f, parent));
    }

    static void MainMenu()
    {
        canvas = Make("Canvas");
        Make("iapManager").AddComponent<iapManager>();
        var ui = Make("uiManager").AddComponent<uiManager>();
        ui.playPanel = Make("playPanel", canvas);
        ui.removeAdd = MakeButton("removeAdd", ui.playPanel).gameObject;
        Buttons(ui, ui.playPanel, "play", "rateUs", "moreGames");
        ui.levelPanel = Make("levelPanel", canvas, false);
        Buttons(ui, ui.levelPanel, "l_back");
        // Two slots, for levels 2 and 3: l = 2 fills locks[0], l = 3 fills locks[1], and level 1
        // gets none. A lock is a child named lock, which Click treats as barring the button while
        // it shows.
        ui.locks = new GameObject[2];
        for (int l = 1; l <= 3; l++)
        {
            // A copy per pass: the lambda would otherwise capture the one loop variable, and every
            // button would pass its final value, 4.
            int level = l;
            var button = MakeButton("level" + l, ui.levelPanel);
            button.onClick.AddListener(() => ui.onLevel(level));
            if (l > 1) ui.locks[l - 2] = Make("lock", button.gameObject);
        }
        ui.characterPanel = Make("characterPanel", canvas, false);
        Buttons(ui, ui.characterPanel, "Char_back", "player1", "player2");
        ui.buytxt = Make("buytxt", ui.player2.gameObject);
        ui.freetxt = Make("freetxt", ui.player2.gameObject);
        ui.addPopUp = Make("addPopUp", canvas, false);
        Buttons(ui, ui.addPopUp, "closePopUp");
    }

    static void GamePlay()
    {
        canvas = Make("Canvas");
        Make("unityAdsManager").AddComponent<unityAdsManager>();
        var ui = Make("uiManagerGameplay").AddComponent<uiManagerGameplay>();
        Buttons(ui, canvas, "pause");
        ui.enemy_val = Make("enemy_val", canvas).AddComponent<Text>();
        ui.levelComplete = Make("levelComplete", canvas, false);
        Buttons(ui, ui.levelComplete, "c_restart", "c_home", "next");
        ui.levelFail = Make("levelFail", canvas, false);
        Buttons(ui, ui.levelFail, "f_home", "retry");
        ui.levelPause = Make("levelPause", canvas, false);
        Buttons(ui, ui.levelPause, "resume", "p_home", "p_restart");

        var lvl = Make("lvlManager").AddComponent<lvlManager>();
        var players = Make("players");
        lvl.players = new GameObject[2];
        ui.joyStick = new GameObject[2];
        // Index i pairs player i + 1 with joystick i; lvlManager.Start later leaves only the pair
        // at the saved player index switched on.
        for (int i = 0; i < 2; i++)
        {
            lvl.players[i] = Make("player" + (i + 1), players);
            lvl.players[i].AddComponent<Animator>();
            lvl.players[i].AddComponent<playerHealth>();
            lvl.players[i].AddComponent<CapsuleCollider>();
            ui.joyStick[i] = Make("Move_Turn_Joystick", canvas);
            ui.joyStick[i].AddComponent<EasyJoystick>();
            ui.joyStick[i].AddComponent<JoystickEvent>().person = lvl.players[i];
        }

        // Level n holds n enemies, 60 units out, so they walk in before they shoot.
        var muzzle = Make("muzzle", null, false);
        lvl.levels = new GameObject[3];
        for (int n = 1; n <= 3; n++)
        {
            lvl.levels[n - 1] = Make("level" + n, null, false);
            // Turning (0, 0, 60) by 120 * k degrees about y spaces the enemies evenly: k = 0 stays
            // (0, 0, 60), k = 1 gives about (52, 0, -30), and k = 2 about (-52, 0, -30). The level
            // objects sit at the origin, so these are world positions.
            for (int k = 0; k < n; k++) Enemy(lvl.levels[n - 1], Quaternion.Euler(0, 120 * k, 0) * new Vector3(0, 0, 60), muzzle);
        }

        var cam = Make("camera").AddComponent<cameraFollow>();
        cam.target = players.transform;
        cam.smoothing = 5;
        cam.transform.position = new Vector3(0, 10, -10);
        MakeButton("camLeft", canvas).onClick.AddListener(() => cam.slideCamera(true));
        MakeButton("camRight", canvas).onClick.AddListener(() => cam.slideCamera(false));
    }

    static void Enemy(GameObject level, Vector3 at, GameObject muzzle)
    {
        var e = Make("enemy", level);
        e.tag = "hitter";
        e.transform.position = at;
        e.AddComponent<Animator>();
        e.AddComponent<AudioSource>();
        e.AddComponent<CapsuleCollider>();
        // Engine counts two colliders as touching when their centres are nearer than their radii
        // summed, so this 1.5 reach meets a player's 0.5 capsule anywhere inside 2.0, which covers
        // an agent stopped 1.5 from a player's centre.
        var reach = e.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 1.5f;
        e.AddComponent<Rigidbody>();
        e.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        var health = e.AddComponent<enemyHealth>();
        health.life = Make("life", e);
        for (int i = 0; i < 10; i++) Make("pip", health.life);
        e.AddComponent<enemyMovement>();
        e.AddComponent<enemyAtack>();
        var gun = Make("gun", e);
        var shooting = gun.AddComponent<enemyShooting>();
        shooting.shootparticles = muzzle;
        shooting.shootparticleposition = gun;
        gun.AddComponent<LineRenderer>();
        gun.AddComponent<AudioSource>();
        gun.AddComponent<Light>();
    }

    // Presses a showing button, unless a lock on it shows.
    public static bool Click(string name)
    {
        // Only buttons in an active hierarchy are found, and the first with the name wins. The
        // children search includes the button's own transform and every descendant, so an active
        // lock at any depth bars it. Program reports a false result as unknown or not showing.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name
            && !b.gameObject.GetComponentsInChildren<Transform>().Any(t => t.name == "lock" && t.gameObject.activeInHierarchy));
        button?.onClick.Invoke();
        return button != null;
    }

    /// <summary>
    /// Before lvlManager.Start runs, both joysticks are live and the first one made is returned;
    /// after it, only the chosen player's joystick is.
    /// </summary>
    public static EasyJoystick Joystick() => Object.FindObjectOfType<EasyJoystick>();

    // None past the last level, which the level complete panel's Next still leads to.
    public static enemyHealth[] Enemies() =>
        Object.FindObjectOfType<lvlManager>().levels.ElementAtOrDefault(PlayerPrefs.GetInt("Level") - 1)?.GetComponentsInChildren<enemyHealth>() ?? [];

    // The player's gun hitting enemy n of the level.
    public static void Hit(int n, int amount)
    {
        // n counts from 1; 0, or more than the level's enemies, throws IndexOutOfRangeException,
        // which Program catches and reports.
        var enemy = Enemies()[n - 1];
        enemy.takeDamage(amount, enemy.transform.position);
    }

    /// <summary>
    /// Children whose own activeSelf is false are left out with their whole subtree. A Text adds
    /// its text in quotes, and nested children follow in brackets, e.g. playPanel[removeAdd play
    /// rateUs moreGames].
    /// </summary>
    static string Tree(Transform t) => string.Join(" ", Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf)
        .Select(c => c.name + (c.GetComponent<Text>() is Text x ? $" '{x.text}'" : "") + (Tree(c) is var inner && inner != "" ? $"[{inner}]" : "")));

    public static string Show()
    {
        var s = $"scene {Engine.scene}\nshowing: {Tree(canvas.transform)}\nprefs: "
            + string.Join(" ", new[] { "Level", "player", "LevelComplete" }.Select(k => $"{k}={PlayerPrefs.GetInt(k)}"))
            + $" character_Bought={PlayerPrefs.GetString("character_Bought", "no")} ads_removed={PlayerPrefs.GetString("ads_removed", "no")}"
            + $"\ninterstitials {Chartboost.interstitials}, ads {Advertisement.shown}, last address {Application.openedURL ?? "-"}";
        if (Engine.scene != "GamePlay") return s;
        var player = Object.FindObjectOfType<lvlManager>().players[PlayerPrefs.GetInt("player")];
        s += $"\ntime scale {Time.timeScale}, volume {AudioListener.volume}"
            + $"\n{player.name}: health {player.GetComponent<playerHealth>().currentHealth}, animation {player.GetComponent<Animator>().state ?? "-"}";
        var enemies = Enemies();
        for (int i = 0; i < enemies.Length; i++)
        {
            var e = enemies[i];
            s += $"\nenemy {i + 1}: health {e.currunetHealth}, pips {Enumerable.Range(0, 10).Count(p => e.life.transform.GetChild(p).gameObject.activeSelf)}"
                + $", animation {e.GetComponent<Animator>().state ?? "-"}, distance {Vector3.Distance(e.transform.position, player.transform.position):F1}, {(e.currunetHealth > 0 ? "alive" : "dead")}";
        }
        return s + $"\ncamera {Object.FindObjectOfType<cameraFollow>().transform.position}";
    }
}
