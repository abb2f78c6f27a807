/*
 * xUnit tests that boot the game with Play.Load and drive it through Engine.Run, holding keys for
 * a set number of frames, then check the active scene index, the sound log, HUD texts and
 * component fields. The helpers build on one another: InGame reaches the game with an empty sound
 * log, Place teleports the player for one frame so overlap messages fire, DashInto starts combat
 * and Kill ends it with the enemy's first combat key. Objects are looked up by name each time,
 * since a scene load replaces them.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each test plays from scene 0 through the example's own scenes, 64 frames a second.
public class JobTests
{
    /// <summary>
    /// Find skips inactive objects, so this is null while the player is hidden; Job12 keeps its own
    /// reference to reach the player across the door.
    /// </summary>
    static GameObject Player => GameObject.Find("Player");
    static PlayerStats Stats => Player.GetComponent<PlayerStats>();
    static string[] Sounds => AudioSource.played.Select(p => p.clip).ToArray();
    static string Hud(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Invokes the listeners directly rather than through input; a scene load the click requests
    /// takes place in the one frame run afterwards, since loads wait for the start of a frame.
    /// </summary>
    static void Click(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Run(1);
    }

    static void InGame()
    {
        Play.Load("Boot");
        Engine.Run(2);
        Click("Start");
        AudioSource.played.Clear();
    }

    /// <summary>
    /// The frame lets the overlap check, which runs after Update, send enter messages for the new
    /// spot; an overlap already in progress sends none, so tests step away to (6, 2) before
    /// touching the same object again.
    /// </summary>
    static void Place(float x, float y)
    {
        Player.transform.position = new Vector3(x, y);
        Engine.Run(1);
    }

    /// <summary>
    /// Starts 1.2 units right of the enemy and dashes left: Space and A count as pressed in the
    /// first of the 8 frames and stay held, and combat must have begun an eighth of a second later.
    /// </summary>
    static Enemy DashInto(string name)
    {
        var enemy = GameObject.Find(name).GetComponent<Enemy>();
        Player.transform.position = enemy.transform.position + new Vector3(1.2f, 0);
        Engine.Run(8, KeyCode.A, KeyCode.Space);
        Assert.Equal(PlayerState.Combat, Stats.currentState);
        return enemy;
    }

    /// <summary>
    /// Each one-frame run presses the first combat key anew, at most 9 times, stopping once the
    /// enemy is destroyed.
    /// </summary>
    static void Kill(string name)
    {
        var enemy = DashInto(name);
        for (int k = 0; k < 9 && enemy; k++)
            Engine.Run(1, enemy.combatKeys[0]);
        Assert.False(enemy);
    }

    /// <summary>
    /// Waits up to 500 frames, about 7.8 s, for the spider to be enabled, which Job11 shows it is
    /// not while the dropship carries it; it is returned whether or not it landed.
    /// </summary>
    static Enemy Landed()
    {
        var spider = GameObject.Find("Spider").GetComponent<Enemy>();
        for (int f = 0; f < 500 && !spider.enabled; f++)
            Engine.Run(1);
        return spider;
    }

    [Fact]
    public void Job1_BootLoadsMenuAndTheJukeboxSurvives()
    {
        Play.Load("Boot");
        Engine.Run(1);
        var jukebox = GameObject.Find("SoundJukebox");
        Engine.Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Click("Start");
        Assert.Same(jukebox, GameObject.Find("SoundJukebox"));
    }

    [Fact]
    public void Job2_StartClicksThenLoadsGame()
    {
        Play.Load("Boot");
        Engine.Run(2);
        Click("Start");
        Assert.Equal(new[] { "buttonClick" }, Sounds);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Job3_ExitClicksThenQuits()
    {
        Play.Load("Boot");
        Engine.Run(2);
        Click("Exit");
        Assert.Equal(new[] { "buttonClick" }, Sounds);
        Assert.True(Application.quitting);
    }

    [Fact]
    public void Job4_MovesAnimatesFlipsAndSorts()
    {
        InGame();
        var sprite = Player.GetComponentInChildren<SpriteRenderer>();
        // Half a second with W and D held must show both run1 and run2 and end at (1.06, -0.94).
        var shown = Enumerable.Range(0, 32).Select(f => { Engine.Run(1, KeyCode.W, KeyCode.D); return sprite.sprite.name; }).ToArray();
        Assert.Equal(new[] { "run1", "run2" }, shown.Distinct().OrderBy(s => s));
        Assert.Equal(1.06, Player.transform.position.x, 2);
        Assert.Equal(-0.94, Player.transform.position.y, 2);
        Engine.Run(1, KeyCode.LeftArrow);
        Assert.True(sprite.flipX);
        // The order comes from depth: a y of -0.94 gives 94, so objects lower down get higher
        // orders.
        Assert.Equal((int)(-Player.transform.position.y * 100), sprite.sortingOrder);
        Engine.Run(9);
        Assert.Equal(PlayerState.Idle, Stats.currentState);
        Assert.StartsWith("idle", sprite.sprite.name);
    }

    [Fact]
    public void Job5_DashSpinsAndCarriesThePlayer()
    {
        InGame();
        // Four frames in, the dash is under way with one charge sound at volume 0.5 and a turned
        // sprite; 14 more frames end it with x between 3 and 3.1.
        Engine.Run(4, KeyCode.D, KeyCode.Space);
        Assert.Equal(PlayerState.Dashing, Stats.currentState);
        Assert.Equal(("charge", .5f), AudioSource.played.Single());
        Assert.NotEqual(0, Player.GetComponentInChildren<SpriteRenderer>().transform.eulerAngles.z);
        Engine.Run(14);
        Assert.Equal(PlayerState.Idle, Stats.currentState);
        Assert.InRange(Player.transform.position.x, 3, 3.1);
    }

    [Fact]
    public void Job6_HitHurtsThenBlinksInvincible()
    {
        InGame();
        Stats.combo = 1;
        var soldier = GameObject.Find("Soldier").transform;
        Place(soldier.position.x, soldier.position.y);
        Assert.Equal(new[] { "rockHurt" }, Sounds);
        Assert.Equal("HP: 2", Hud("HP"));
        Assert.Equal(0, Stats.combo);
        Assert.True(Stats.invincible);
        var sprite = Player.GetComponentInChildren<SpriteRenderer>();
        var blinks = Enumerable.Range(0, 120).Select(f => { Engine.Run(1); return sprite.enabled; }).ToArray();
        Assert.Contains(false, blinks);
        Place(6, 2);
        // This touch comes 122 frames after the hit and still costs no HP, and 10 frames later
        // invincibility is over, so it ends between 122 and 132 frames, about two seconds, after
        // the hit.
        Place(soldier.position.x, soldier.position.y);
        Assert.Equal(2, Stats.hp);
        Engine.Run(10);
        Assert.False(Stats.invincible);
        Assert.True(sprite.enabled);
    }

    [Fact]
    public void Job7_GameOverFadesAndReloadsTheGame()
    {
        InGame();
        var stats = Stats;
        var fade = GameObject.Find("Fade").GetComponent<CanvasGroup>();
        for (int hit = 0; hit < 3; hit++)
        {
            // Each round waits 130 frames so the last hit's invincibility has run out; three hits
            // take HP from 3 to 0.
            Engine.Run(130);
            var soldier = GameObject.Find("Soldier").transform;
            Place(soldier.position.x, soldier.position.y);
            Place(6, 2);
        }
        Assert.Equal(PlayerState.Dead, stats.currentState);
        Assert.False(Player.GetComponentInChildren<SpriteRenderer>().enabled);
        // alpha keeps the fade reading from the last frame before the first PlayerStats was
        // destroyed by the reload, so alpha >= 1 means the fade was complete before the game came
        // back with HP 3.
        float alpha = 0;
        for (int f = 0; f < 200 && stats; f++)
        {
            alpha = fade.alpha;
            Engine.Run(1);
        }
        Assert.True(alpha >= 1);
        Assert.Equal(3, Stats.hp);
        Assert.Equal("HP: 3", Hud("HP"));
    }

    [Fact]
    public void Job8_CombatKeysKillTheEnemy()
    {
        InGame();
        var enemy = DashInto("Soldier");
        // Combat shows the first key's name, a count of 2 presses and a meter scaled between 0.5
        // and 1; two right presses then kill the soldier for 100 points and combo 1.
        var keyText = enemy.combatKeyUI.text;
        Assert.True(enemy.combatInfo.active);
        Assert.Equal(enemy.combatKeys[0].ToString(), keyText);
        Assert.Equal("2", enemy.countUI.text);
        Assert.InRange(enemy.combatMeter.transform.localScale.x, .5f, 1);
        Engine.Run(1, enemy.combatKeys[0]);
        Assert.Equal("1", enemy.countUI.text);
        Engine.Run(1, enemy.combatKeys[0]);
        Assert.Equal(new[] { "charge", "keyClick", "keyClick", "soldierDie" }, Sounds);
        Assert.Equal(PlayerState.Idle, Stats.currentState);
        Assert.Equal(1, PlayerStats.KillsInLevel);
        Assert.Equal("Score: 100", Hud("Score"));
        Assert.Equal("Combo: 1", Hud("Combo"));
        Assert.False(enemy);
    }

    [Fact]
    public void Job8_WrongKeyAndTimeoutAreMisses()
    {
        InGame();
        var enemy = DashInto("Soldier");
        Engine.Run(1, new[] { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D }.First(k => k != enemy.combatKeys[0]));
        Assert.Equal(2, Stats.hp);
        Assert.False(enemy.combatInfo.active);
        // 130 frames outlast invincibility; the second dash then gets no key at all, and letting
        // time run out costs the second HP.
        Engine.Run(130);
        DashInto("Soldier");
        Engine.Run(130);
        Assert.Equal(1, Stats.hp);
    }

    [Fact]
    public void Job9_KillsWithinTwoSecondsChainTheCombo()
    {
        InGame();
        Place(6, 2);
        Landed();
        // Two kills within two seconds give 300 points and combo 2; 129 more frames, just over two
        // seconds at 64 a second, bring the combo back to 0.
        Kill("Spider");
        Kill("Soldier");
        Assert.Equal("Score: 300", Hud("Score"));
        Assert.Equal("Combo: 2", Hud("Combo"));
        Engine.Run(129);
        Assert.Equal("Combo: 0", Hud("Combo"));
    }

    [Fact]
    public void Job10_SoldierWalksItsPathAndSpiderRunsAtThePlayer()
    {
        InGame();
        var soldier = GameObject.Find("Soldier").GetComponent<Enemy>();
        var start = soldier.transform.position;
        for (int p = 1; p < soldier.path.Count; p++)
        {
            Assert.InRange(Vector3.Distance(soldier.path[p], soldier.path[p - 1]), 1, 2);
            Assert.True(soldier.path[p].y <= 1.369f);
            Assert.DoesNotContain(Physics2D.OverlapPointAll(soldier.path[p]), c => c.name == "Obstacle");
        }
        Engine.Run(32);
        // Vector3 equality allows 1e-5 of error, so the soldier must truly have moved within half
        // a second.
        Assert.NotEqual(start, soldier.transform.position);

        Place(6, 2);
        var spider = Landed();
        float distance = Vector3.Distance(spider.transform.position, Player.transform.position);
        Engine.Run(16);
        Assert.True(Vector3.Distance(spider.transform.position, Player.transform.position) < distance);
        Assert.Equal(spider.transform.position.x < Player.transform.position.x, spider.spriteRenderer.flipX);
        Assert.Same(spider.runAnimation, spider.wanimator.Animation);
        PlayerStats.MakeInvincible();
        var stopped = spider.transform.position;
        Engine.Run(16);
        Assert.Equal(stopped, spider.transform.position);
        Assert.Same(spider.idleAnimation, spider.wanimator.Animation);
    }

    [Fact]
    public void Job11_DropshipBringsTheSpiderDownAndLeaves()
    {
        InGame();
        var dropship = GameObject.Find("Dropship").GetComponent<Dropship>();
        var shadow = GameObject.Find("Shadow").GetComponent<SpriteRenderer>();
        var spider = GameObject.Find("Spider").GetComponent<Enemy>();
        Engine.Run(257);
        Assert.Contains("dropship", Sounds);
        Assert.True(shadow.enabled);
        Assert.False(spider.enabled || spider.GetComponent<Collider2D>().enabled);
        Landed();
        // Landed, the ship is at y 0 or below and the spider is detached with its collider on; 200
        // frames later the ship is back at y 6 or more with its shadow hidden.
        Assert.True(dropship.transform.position.y <= 0);
        Assert.True(spider.GetComponent<Collider2D>().enabled);
        Assert.Null(spider.transform.parent);
        Engine.Run(200);
        Assert.True(dropship.transform.position.y >= 6);
        Assert.False(shadow.enabled);
    }

    [Fact]
    public void Job12_DoorOpensAfterKillsAndLeadsOn()
    {
        InGame();
        var door = GameObject.Find("Door");
        Place(0, 3.5f);
        Place(6, 2);
        Kill("Soldier");
        Assert.DoesNotContain(Sounds, s => s.StartsWith("door"));
        Landed();
        Kill("Spider");
        Engine.Run(10);
        Assert.Single(Sounds, s => s == "doorOpen");
        Assert.Equal("doorOpen", door.GetComponent<SpriteRenderer>().sprite.name);

        var player = Player;
        Place(0, 3.5f);
        Assert.Equal("doorEnter", Sounds.Last());
        Assert.False(player.active);
        Assert.Equal(0, PlayerStats.KillsInLevel);
        Assert.Equal(3, PlayerStats.HP);
        Engine.Run(70);
        Assert.Equal(new Vector3(30, 0, -10), Camera.main.transform.position);
        Assert.Equal(new Vector3(30, -2), player.transform.position);
        Assert.Equal(0, Camera.main.GetComponent<LevelChange>().blackbox.alpha, 2);

        Kill("Soldier 2");
        Place(30, 3.5f);
        // Touching the second door only requests the load; this frame applies it and returns to
        // the menu, build index 1.
        Engine.Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Job13_DeadRockShowsItsDialogForAWhile()
    {
        InGame();
        var rock = GameObject.Find("Dead Rock");
        Place(-4, 1);
        Assert.Equal(new[] { "buttonClick" }, Sounds);
        var dialog = GameObject.Find("Dialog").GetComponent<Dialog>();
        Assert.Same(dialog.GetComponent<TextMeshPro>(), dialog.textMesh);
        Assert.Equal(rock.GetComponent<DeadRockBehaviour>().text, dialog.textMesh.text);
        Assert.Equal(rock.transform.position, dialog.transform.position);
        Engine.Run(194);
        Assert.Null(GameObject.Find("Dialog"));
    }

    [Fact]
    public void Job14_DogShowsItsSpritesWhenBumped()
    {
        InGame();
        var dog = GameObject.Find("Dog");
        Assert.DoesNotContain(dog.GetComponentsInChildren<SpriteRenderer>(), s => s.enabled);
        Place(5, -3);
        Assert.All(dog.GetComponentsInChildren<SpriteRenderer>(), s => Assert.True(s.enabled));
    }

    [Fact]
    public void Job15_HudShowsTheStatsFromTheStart()
    {
        InGame();
        Assert.Equal(new[] { "Score: 0", "HP: 3", "Combo: 0" }, new[] { Hud("Score"), Hud("HP"), Hud("Combo") });
    }

    [Fact]
    public void Job16_EachSoundPlaysItsOwnClip()
    {
        Play.Load("Boot");
        Engine.Run(1);
        foreach (AudioToPlay sound in System.Enum.GetValues(typeof(AudioToPlay)))
        {
            SoundJukebox.PlaySound(sound, .3f);
            Assert.Equal((sound.ToString(), .3f), AudioSource.played.Last());
        }
    }

    [Fact]
    public void Job17_TestSceneMovesThePlayerAndSaysHej()
    {
        Play.Load("Boot");
        Engine.Run(2);
        SceneManager.LoadScene("Test");
        Engine.Run(1);
        Engine.Run(1, KeyCode.Space);
        var position = Player.transform.position;
        Assert.InRange(position.x, -5, 5);
        Assert.InRange(position.y, -5, 5);
        var dialog = GameObject.Find("Dialog");
        Assert.Equal("Hej", dialog.GetComponent<TextMeshPro>().text);
        Assert.Equal(position, dialog.transform.position);
    }

    [Fact]
    public void Job18_LevelTwoWaitsHiddenAndTheFadeIsClear()
    {
        InGame();
        // Level 2 exists but is inactive, so Find misses it while a search of all engine objects
        // still finds Soldier 2, whose path is empty; the fade starts fully clear.
        Assert.Null(GameObject.Find("Level 2"));
        Assert.Empty(Engine.objects.Single(o => o.name == "Soldier 2").GetComponent<Enemy>().path);
        var fade = GameObject.Find("Fade");
        Assert.NotNull(fade.GetComponent<FadeEffect>());
        Assert.Equal(0, fade.GetComponent<CanvasGroup>().alpha);
    }
}
