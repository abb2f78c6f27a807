// The engine's part of the game, for the Unity stand-in in stubs/: it registers the scenes in build
// order, builds each in code from the game's own components (art and sound are named placeholders),
// plays the keys typed on standard input and prints what a player would see after each line.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from console input. Main loads a starting scene, then reads standard input line
/// by line and prints a status line after each. A line is either "click &lt;name&gt;", which
/// presses that object's Button, or a frame count mixed with key names that are passed to
/// Engine.Run. Load registers the scene builders in a fixed order, so build index N names the Nth
/// builder, and Status reads that index back to label its output. The builders share the helpers
/// Make, Show, Box and Animation, which give sprites and clips placeholder names. In Game, one fade
/// CanvasGroup is shared by the camera's LevelChange and the player's PlayerStats.
/// </summary>
public static class Play
{
    public static void Main(string[] args)
    {
        // The first command-line argument picks the scene by name, for example "Test"; with no
        // arguments the game starts at Boot.
        Load(args.Length > 0 ? args[0] : "Boot");
        Engine.Run(2);
        Status();
        string line;
        // The loop stops when input ends, because ReadLine returns null, or once
        // Application.quitting is set.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A name containing a space cannot be clicked: "click Main Camera" splits into three
            // words and falls through to the key parser.
            if (words.Length == 2 && words[0] == "click")
            {
                // If no object has that name, or it has no Button, nothing is invoked, but a frame
                // still runs.
                GameObject.Find(words[1])?.GetComponent<Button>()?.onClick.Invoke();
                Engine.Run(1);
            }
            else
            {
                // Words are read in order. "D 10 Space" runs 10 frames with D and Space held, and
                // key names ignore case. If several numbers appear, the last one wins, and an
                // empty line runs one frame with no keys.
                int frames = 1;
                var keys = new List<KeyCode>();
                foreach (var word in words)
                    if (int.TryParse(word, out int n))
                        frames = n;
                    else if (Enum.TryParse(word, true, out KeyCode key))
                        keys.Add(key);
                    else
                        Console.WriteLine("  no key " + word);
                Engine.Run(frames, keys.ToArray());
            }
            Status();
        }
    }

    public static void Load(string scene)
    {
        Engine.Reset();
        // The array order sets the build indices: Boot is 0, Menu 1, Game 2 and Test 3. Status
        // turns buildIndex back into a name through this list.
        SceneManager.scenes.AddRange(new (string, Action)[] { ("Boot", Boot), ("Menu", Menu), ("Game", Game), ("Test", Test) });
        SceneManager.LoadScene(scene);
    }

    static void Status()
    {
        // The query is lazy, so it is evaluated separately for the enemies, the texts and the
        // hidden list.
        var seen = Engine.objects.Where(o => o.activeInHierarchy);
        // The player is searched among all objects, not only active ones.
        var player = Engine.objects.FirstOrDefault(o => o.tag == "Player");
        var camera = Camera.main;
        var state = "";
        // This uses Unity's implicit bool conversion on Object, which is false when the player is
        // missing.
        if (player)
        {
            var sprite = player.GetComponentInChildren<SpriteRenderer>();
            // The sprite's name shows the current animation frame, and "facing left" is added only
            // when the sprite is flipped on X.
            state += $" | Player {player.transform.position} {player.GetComponent<PlayerStats>().currentState} {sprite?.sprite?.name}{(sprite && sprite.flipX ? " facing left" : "")}";
        }
        // Camera.main needs a camera tagged MainCamera, and only Game creates one, so the Test
        // scene prints no camera section.
        if (camera)
            state += $" | camera {camera.transform.position} fade {camera.GetComponent<LevelChange>().blackbox.alpha:0.00}";
        foreach (var enemy in seen.Where(o => o.GetComponent<Enemy>()))
            state += $" | {enemy.name} {enemy.transform.position}";
        // Only enabled texts with non-empty content are printed, so a TMP_Text that is still blank
        // adds nothing.
        var texts = seen.SelectMany(o => o.components.OfType<TMP_Text>()).Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text);
        // This lists active objects whose SpriteRenderer is disabled, such as Dog and Dog Tail
        // when Game starts.
        var hidden = seen.Where(o => o.GetComponent<SpriteRenderer>() is SpriteRenderer s && !s.enabled).Select(o => o.name);
        Console.WriteLine($"[{SceneManager.scenes[SceneManager.GetActiveScene().buildIndex].name}]{state} | {string.Join(" | ", texts)} | hidden: {string.Join(", ", hidden)}");
    }

    static void Boot()
    {
        var jukebox = Make("SoundJukebox", 0, 0);
        jukebox.AddComponent<AudioSource>();
        var sounds = jukebox.AddComponent<SoundJukebox>();
        // Every name in AudioToPlay must have a public SoundJukebox field of the same name.
        // Otherwise GetField returns null and SetValue throws.
        foreach (var clip in Enum.GetNames(typeof(AudioToPlay)))
            typeof(SoundJukebox).GetField(clip).SetValue(sounds, new AudioClip { name = clip });
        jukebox.AddComponent<DontDestroyOnLoad>();
        // ChangeSceneOnStart is pointed at "Menu", so Boot only sets things up and then hands
        // over.
        Make("Boot", 0, 0).AddComponent<ChangeSceneOnStart>().SceneName = "Menu";
    }

    static void Menu()
    {
        var start = Make("Start", 0, 1);
        start.AddComponent<TextMeshProUGUI>().text = "Start";
        // The button's listener is StartGame on a GameStartButton added to the same object, so
        // "click Start" calls it.
        start.AddComponent<Button>().onClick.AddListener(start.AddComponent<GameStartButton>().StartGame);
        var exit = Make("Exit", 0, -1);
        exit.AddComponent<TextMeshProUGUI>().text = "Exit";
        exit.AddComponent<Button>().onClick.AddListener(exit.AddComponent<GameExitButton>().ExitGame);
    }

    static void Game()
    {
        var fade = Make("Fade", 0, 0);
        var black = fade.AddComponent<CanvasGroup>();
        // The fade starts fully transparent. Status prints this alpha as "fade 0.00".
        black.alpha = 0;
        fade.AddComponent<FadeEffect>();

        var camera = Make("Main Camera", 0, 0);
        // The z of -10 puts the camera in front of the sprites, which sit at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var levelChange = camera.AddComponent<LevelChange>();
        // The same CanvasGroup is later passed to Player, so the camera and the player's stats
        // drive one shared fade.
        levelChange.blackbox = black;
        levelChange.fadeTime = .5f;
        levelChange.playerOffset = new Vector2(0, -2);

        var hud = Make("HUD", 0, 0).AddComponent<UIManager>();
        hud.score = Make("Score", 0, 0, hud.transform).AddComponent<TextMeshProUGUI>();
        hud.hp = Make("HP", 0, 0, hud.transform).AddComponent<TextMeshProUGUI>();
        hud.combo = Make("Combo", 0, 0, hud.transform).AddComponent<TextMeshProUGUI>();

        Dialogs();
        Player(black);

        var level1 = Make("Level 1", 0, 0).transform;
        AddEnemy("Soldier", Enemy.EnemyType.Soldier, -3, -2, level1);
        Box(Make("Obstacle", -4.5f, -3, level1), 1, 1, false);

        // Dropship children use local offsets: the spider at (0, -0.5) ends up at world (3, 5.5),
        // the same spot as Hand, which the shadow uses as handPosition.
        var dropshipObject = Make("Dropship", 3, 6, level1);
        Show(dropshipObject, "dropship");
        var dropship = dropshipObject.AddComponent<Dropship>();
        dropship.waitBeforeEnter = 4;
        dropship.waitBeforeLeaving = 1;
        dropship.moveSpeed = 4;
        var hand = Make("Hand", 0, -.5f, dropshipObject.transform);
        AddEnemy("Spider", Enemy.EnemyType.Spider, 0, -.5f, dropshipObject.transform);
        var shadowObject = Make("Shadow", 3, -.2f, level1);
        Show(shadowObject, "shadow");
        shadowObject.AddComponent<ZOrder>().alwaysUnder = true;
        var shadow = shadowObject.AddComponent<DropshipShadow>();
        shadow.dropship = dropship;
        shadow.handPosition = hand.transform;

        var rock = Make("Dead Rock", -4, 1, level1);
        Show(rock, "deadRock");
        Box(rock, 1, 1, true);
        rock.AddComponent<DeadRockBehaviour>().text = "Here lies a rock. It was in the way.";

        var dog = Make("Dog", 5, -3, level1);
        Box(dog, 1, 1, false);
        dog.AddComponent<DogBehaviour>();
        // The dog and its tail start with their sprites disabled, so both show under "hidden".
        Show(dog, "dog").enabled = false;
        Show(Make("Dog Tail", .5f, 0, dog.transform), "dogTail").enabled = false;

        // Level 2 is a root object at x 30, so its soldier sits at world (33, -2) and its door at
        // (30, 3.5).
        var level2 = Make("Level 2", 30, 0);
        level2.AddComponent<DisableOnStart>();
        AddEnemy("Soldier 2", Enemy.EnemyType.Soldier, 3, -2, level2.transform);
        // Level 1 holds two enemies, the Soldier and the Spider, which matches its door's two
        // kills. Level 2's door has no next level.
        Door(level1, 2, level2.transform);
        Door(level2.transform, 1, null);
    }

    static void Test()
    {
        Dialogs();
        var player = Player(null);
        // The Test scene has no camera and no fade, so Player receives null for its fadeEffect.
        player.AddComponent<ObberioTest>().player = player.transform;
    }

    static void Dialogs()
    {
        // The object returned by Engine.Asset becomes DialogManager's dialogPrefab. Each Dialog
        // carries a TextMeshPro and a three-second DestroyTimer.
        var prefab = Engine.Asset(Make("Dialog", 0, 0));
        prefab.AddComponent<Dialog>().textMesh = prefab.AddComponent<TextMeshPro>();
        prefab.AddComponent<DestroyTimer>().secondsToDestruction = 3;
        Make("DialogManager", 0, 0).AddComponent<DialogManager>().dialogPrefab = prefab;
    }

    static GameObject Player(CanvasGroup fade)
    {
        var player = Make("Player", 0, -2);
        player.tag = "Player";
        // The player's box is half a unit and solid, while the enemy, door and rock boxes are
        // triggers.
        Box(player, .5f, .5f, false);
        var stats = player.AddComponent<PlayerStats>();
        stats.hp = 3;
        stats.fadeEffect = fade;
        var movement = player.AddComponent<PlayerMovement>();
        movement.speed = 3;
        movement.IdleAnimation = Animation("idle", 4);
        movement.RunAnimation = Animation("run", 8);
        movement.IdleAnimationHit = Animation("idleHit", 4);
        movement.RunAnimationHit = Animation("runHit", 8);
        var dash = player.AddComponent<PlayerDash>();
        dash.speed = 12;
        dash.time = .25f;
        dash.rotationSpeed = 1440;
        dash.DashAnimation = Animation("dash", 16);
        player.AddComponent<PlayerCollision>();
        player.AddComponent<Wanimator>();
        var sprite = Make("Player Sprite", 0, 0, player.transform);
        // The child sprite begins on "idle1", the first frame of IdleAnimation. ZOrder on it gets
        // the player transform as its feet.
        Show(sprite, "idle1");
        sprite.AddComponent<ZOrder>().feet = player.transform;
        return player;
    }

    static void AddEnemy(string name, Enemy.EnemyType type, float x, float y, Transform parent)
    {
        var body = Make(name, x, y, parent);
        body.tag = "Enemy";
        Box(body, .6f, .6f, true);
        var enemy = body.AddComponent<Enemy>();
        enemy.enemyType = type;
        // The starting sprite is named type plus "Idle1", for example "SoldierIdle1", which is the
        // first frame of idleAnimation.
        enemy.spriteRenderer = Show(body, type + "Idle1");
        enemy.wanimator = body.AddComponent<Wanimator>();
        enemy.idleAnimation = Animation(type + "Idle", 4);
        enemy.runAnimation = Animation(type + "Run", 8);
        // Soldiers move at 1 and every other type at 1.5.
        enemy.moveSpeed = type == Enemy.EnemyType.Soldier ? 1 : 1.5f;
        enemy.timePerKey = 2;
        enemy.combatCount = 2;
        // Key, Count and Meter are children of Combat Info, which sits 0.8 above the enemy's body.
        enemy.combatInfo = Make("Combat Info", 0, .8f, body.transform);
        enemy.combatKeyUI = Make("Key", 0, .2f, enemy.combatInfo.transform).AddComponent<TextMeshPro>();
        enemy.countUI = Make("Count", .4f, .2f, enemy.combatInfo.transform).AddComponent<TextMeshPro>();
        enemy.combatMeter = Make("Meter", 0, 0, enemy.combatInfo.transform);
    }

    static void Door(Transform level, int killsToUnlock, Transform nextLevel)
    {
        var door = Make("Door", 0, 3.5f, level);
        Show(door, "doorClosed");
        Box(door, 1, 1, true);
        var behaviour = door.AddComponent<DoorBehaviour>();
        behaviour.KillsToUnlock = killsToUnlock;
        // The closed sprite is set here and the open one is kept in openDoor.
        behaviour.openDoor = new Sprite { name = "doorOpen" };
        behaviour.nextLevel = nextLevel;
    }

    static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        var o = new GameObject(name);
        // The parent must be set before localPosition. Unity keeps the world position when the
        // parent changes, which would shift the offset away from the parent-relative value. A null
        // parent leaves the object at the root.
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y);
        return o;
    }

    static SpriteRenderer Show(GameObject o, string art)
    {
        var renderer = o.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { name = art };
        return renderer;
    }

    static void Box(GameObject o, float width, float height, bool trigger)
    {
        var box = o.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    static Wanimation Animation(string name, float fps) =>
        new Wanimation { sprites = new[] { new Sprite { name = name + "1" }, new Sprite { name = name + "2" } }, FPS = fps };
}
