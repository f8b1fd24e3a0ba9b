/*
 * Drives the game through simulated keys, clicks and frame time to check player movement, barks,
 * power-ups, dash, coins, damage, healing, hunger, experience, game over and revive. Each test
 * starts from NewGame, advances time with Run, reads state through the static singletons behind
 * the short properties at the top, and ends with NoErrors. Hold and Press wrap key input with
 * enough frames for the game to read it, while PowerUp and Die set up a pickup or a death that
 * several tests reuse. State such as set events, the pause toggle and stat counters carries from
 * step to step inside a test, so baselines are read before acting.
 */
using System.IO;
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Each property reads the singleton field again on every access rather than caching it, so it
    /// follows whatever instance the field holds at that moment.
    /// </summary>
    static playerController Pc => playerController.pCon;
    static playerHealthController Hp => playerHealthController.hp;
    static gameEventManager Ge => gameEventManager.geMan;
    static Vector3 At => Pc.transform.position;
    static string Status => UIManager.uiMan.statusValue.text;
    /// <summary>
    /// Reads the TMP text of the first object found with the given name.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;
    /// <summary>
    /// Counts every transform whose name matches exactly, which is how the tests count spawned
    /// clones such as "Bark(Clone)".
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>
    /// Keeps the key down for the given seconds of simulated time and releases it only afterwards,
    /// so any movement measured covers the whole span.
    /// </summary>
    static void Hold(string key, float seconds)
    {
        Input.Hold(key);
        Run(seconds);
        Input.Release(key);
    }

    /// <summary>
    /// Runs one 0.02 s frame after the press so the game's update sees it before the test checks
    /// the result.
    /// </summary>
    static void Press(string key)
    {
        Input.Press(key);
        Run(0.02f);
    }

    [Fact]
    public void HeldKeysMoveThePlayerAlongItsFacingUnlessPaused()
    {
        NewGame();
        // One second of holding right moves x by exactly 5 units.
        var start = At;
        Hold("d", 1f);
        Assert.Equal(start.x + 5f, At.x, 3);
        Assert.Equal(playerController.Direction.right, Pc.currentDirection);

        // With right still held, holding up for 0.4 s leaves x unchanged and raises y by 2, so the
        // latest key sets the facing and movement runs only along it.
        Input.Hold("d");
        Hold("w", 0.4f);
        Input.Release("d");
        Assert.Equal(playerController.Direction.up, Pc.currentDirection);
        Assert.Equal(start.x + 5f, At.x, 3);
        Assert.Equal(start.y + 2f, At.y, 3);

        // PauseEverything toggles, so this call pauses and the one below resumes; while paused a
        // held key moves nothing.
        Ge.PauseEverything();
        var still = At;
        Hold("d", 0.5f);
        Assert.Equal(still, At);

        // After resuming, the idle flag starts false and becomes true after 5.1 s with no input.
        Ge.PauseEverything();
        Assert.False(Pc.anim.GetBool("idleAnimation"));
        Run(5.1f);
        Assert.True(Pc.anim.GetBool("idleAnimation"));
        NoErrors();
    }

    [Fact]
    public void ZBarksTurnedToTheFacingHurtsEnemiesAndBreaksPots()
    {
        NewGame();
        var slime = GameObject.Find("Slime").GetComponent<enemyController>();
        // Puts the slime 1.5 units to the right of the player; the brief hold of down then turns
        // the player to face down.
        slime.transform.position = At + new Vector3(1.5f, 0, 0);
        Hold("s", 0.02f);
        Press("z");
        // The bark spawns as a child of the player and, when facing down, is rotated 180 degrees.
        var bark = Pc.transform.Find("Bark(Clone)");
        Assert.Equal(180f, bark.rotation.eulerAngles.z);
        Run(0.02f);
        // One bark hit takes 10 plus the player's damage bonus, and the same value appears as a
        // floating number.
        int hit = 10 + playerStats.pStats.damageBonus;
        Assert.Equal(slime.enemy.maxHp - hit, slime.enemy.currentHp);
        Assert.Contains(Object.FindObjectsOfType<floatingNumbers>(), f => f.damageNumber == hit);

        // Moves the slime out of the way so the later barks hit nothing.
        slime.transform.position = new Vector3(30f, -2.5f, 0);
        // A single press makes one bark, and it is gone 0.4 s later.
        Press("z");
        Assert.Equal(1, Count("Bark(Clone)"));
        Run(0.4f);
        Assert.Equal(0, Count("Bark(Clone)"));

        // Left maps to 90 degrees, right to 270 and up to 0; the 0.4 s run after each press lets
        // that bark disappear before the next Find.
        foreach (var (key, angle) in new[] { ("a", 90f), ("d", 270f), ("w", 0f) })
        {
            Hold(key, 0.02f);
            Press("z");
            Assert.Equal(angle, Pc.transform.Find("Bark(Clone)").rotation.eulerAngles.z);
            Run(0.4f);
        }

        int broken = statTracker.st.objDestroyed;
        // Stands the player at a spot in the new-game scene where the bark reaches a breakable
        // object; afterwards the destroyed count rises by one and exactly one destroyMe object is
        // left.
        Pc.transform.position = new Vector3(2.5f, -8.5f, 0);
        Run(0.02f);
        Press("z");
        Run(0.1f);
        Assert.Equal(broken + 1, statTracker.st.objDestroyed);
        Assert.Single(GameObject.FindGameObjectsWithTag("destroyMe"));

        // Lets the previous bark expire before switching attacks.
        Run(0.3f);
        playerAttackTypes.pat.PlayerAttackSelector(BarkType.longShot);    // not learned yet
        Assert.Equal(BarkType.bark, playerAttackTypes.pat.attack);
        // Once event 4 is set, the same selector call switches to the long shot, which then spawns
        // its own clone.
        Ge.EventSetter(4);
        playerAttackTypes.pat.PlayerAttackSelector(BarkType.longShot);
        Press("z");
        Run(0.4f);
        Assert.NotNull(Pc.transform.Find("Long Shot(Clone)"));
        playerAttackTypes.pat.PlayerAttackSelector(BarkType.bark);
        Press("z");
        Assert.NotNull(Pc.transform.Find("Bark(Clone)"));
        NoErrors();
    }

    [Fact]
    public void APowerUpTeachesItsBarkOnceAndGoes()
    {
        NewGame();
        // The pickup is built at (20, -2.5), away from the player, and only moved onto the player
        // after 0.1 s so the touch happens on a later frame.
        var item = PowerUp();
        Run(0.1f);
        item.transform.position = At;
        Run(0.02f);
        // Touching it sets event 3 (its trigger ID), selects fire, makes the second attack sprite
        // fully opaque, shows the status message and pauses the game.
        Assert.True(Ge.EventChecker(3));
        Assert.Equal(BarkType.fire, playerAttackTypes.pat.attack);
        Assert.Equal(1f, playerAttackTypes.pat.attackSprite[1].color.a);
        Assert.Equal("Misha learned Fire Bark!", Status);
        Assert.True(Ge.pauseToggle);
        Run(1f);
        Assert.True(item == null);
        Assert.False(Ge.pauseToggle);
        // One second later the pickup is destroyed, the game is unpaused and the save file holds
        // the new attack.
        Assert.Contains("\"attack\":1", File.ReadAllText(SaveFile("playerInfo.dat")));

        // A second pickup with the same trigger ID destroys itself within 0.04 s without being
        // touched, because event 3 is already set.
        var again = PowerUp();
        Run(0.04f);
        Assert.True(again == null);
        NoErrors();
    }

    static GameObject PowerUp()
    {
        GameObject item = null;
        // Builds inside Engine.Build so the pickup starts like a scene object, with a 1 by 1 box
        // and a component set to teach fire under trigger ID 3.
        Engine.Build(() =>
        {
            item = Scenes.Obj("Fire Bark", null, null, 20f, -2.5f);
            Scenes.Box(item, 1, 1, true);
            Scenes.Add<barkPowerUpItem>(item, b => { b.barkType = BarkType.fire; b.triggerID = 3; });
        });
        return item;
    }

    [Fact]
    public void DashGrowsAndShrinksTheDogAndLocksTheButtonOnlyWithEvent36()
    {
        NewGame();
        var button = GameObject.Find("DashButton").GetComponent<Button>();
        var effect = Pc.transform.Find("DashEffect").gameObject;
        // Before event 36 is set, a click on the dash button neither starts a dash nor changes the
        // scale.
        Host.Click("DashButton");
        Run(0.1f);
        Assert.False(Pc.dashOn);
        Assert.Equal(Vector3.one, Pc.transform.localScale);

        Ge.EventSetter(36);
        Host.Click("DashButton");
        Assert.True(Pc.dashOn && effect.activeSelf);
        Assert.False(button.interactable);
        // The scale read right after the click is already 1.04, then grows 0.04 per 0.02 s frame
        // to a peak of 1.24 before shrinking back to exactly 1; the button stays locked for as
        // long as dashOn is true.
        var sizes = new System.Collections.Generic.List<float> { Pc.transform.localScale.x };
        while (Pc.dashOn)
        {
            Run(0.02f);
            sizes.Add(Pc.transform.localScale.x);
            if (Pc.dashOn) Assert.False(button.interactable);
        }
        Assert.Equal(1.04f, sizes[0], 3);
        Assert.Equal(1.08f, sizes[1], 3);
        Assert.Equal(1.24f, sizes.Max(), 3);
        Assert.Equal(Vector3.one, Pc.transform.localScale);
        // The button comes back and the effect hides within 0.04 s of the dash ending.
        Run(0.04f);
        Assert.True(button.interactable);
        Assert.False(effect.activeSelf);
        NoErrors();
    }

    [Fact]
    public void ATouchedCoinIsCountedTwiceAndGone()
    {
        NewGame();
        int collected = statTracker.st.coinCollected;
        // Walking right for 0.6 s (3 units) reaches a coin in the new-game scene, which adds to
        // both the player's coins and the stat tracker and removes the coin.
        Hold("d", 0.6f);
        Assert.Equal(1, playerInfo.pi.player.coins);
        Assert.Equal(collected + 1, statTracker.st.coinCollected);
        Assert.Empty(GameObject.FindGameObjectsWithTag("coin"));

        // Spawns three coins at (10, -4); after 1.5 s all lie within 1 unit of that x and between
        // -6.1 and -4.6 on y.
        Ge.StartCoroutine(Ge.CoinSpawn(new Vector3(10, -4, 0), 3));
        Run(1.5f);
        var coins = GameObject.FindGameObjectsWithTag("coin");
        Assert.Equal(3, coins.Length);
        Assert.All(coins, c => Assert.InRange(c.transform.position.x, 8.99f, 11.01f));
        Assert.All(coins, c => Assert.InRange(c.transform.position.y, -6.1f, -4.6f));
        NoErrors();
    }

    [Fact]
    public void DamageLessArmorThenDeathEndsOnTheGameOverScreen()
    {
        NewGame();
        // With armor 3, a hit of 12 costs 9 health, and the floating number shows 9.
        playerStats.pStats.armor = 3;
        int hp = Hp.playerCurrentHealth;
        Hp.PlayerDamaged(12);
        Assert.Equal(hp - 9, Hp.playerCurrentHealth);
        Assert.Contains(Object.FindObjectsOfType<floatingNumbers>(), f => f.damageNumber == 9);
        // Each accepted hit sets the camera noise frequency to 2.
        Assert.Equal(2f, GameObject.Find("Noise").GetComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>().m_FrequencyGain);
        // A second hit straight after the first changes nothing; the 0.6 s run that follows lets
        // the next hit land again.
        Hp.PlayerDamaged(12);
        Assert.Equal(hp - 9, Hp.playerCurrentHealth);
        Run(0.6f);
        // A hit while paused is ignored, and so is a hit during a dash, which needs event 36 to
        // start.
        Ge.PauseEverything();
        Hp.PlayerDamaged(12);
        Ge.PauseEverything();
        Ge.EventSetter(36);
        Host.Click("DashButton");
        Hp.PlayerDamaged(12);
        Assert.Equal(hp - 9, Hp.playerCurrentHealth);
        Run(0.6f);

        int deaths = statTracker.st.deathCount;
        // Damage equal to the starting health kills the player, adds one death and switches the
        // music to track 2.
        Hp.PlayerDamaged(hp);
        Assert.True(Hp.dead);
        Assert.Equal(deaths + 1, statTracker.st.deathCount);
        Assert.Equal("music2", musicController.mcCon.GetComponent<AudioSource>().clip.name);
        // The ghost dog appears by 2.1 s and is gone 3 s later, by which time the game-over screen
        // sits under the level manager's canvas and the player sprite is hidden.
        Run(2.1f);
        Assert.NotNull(GameObject.Find("GhostDog(Clone)"));
        Run(3f);
        Assert.Null(GameObject.Find("GhostDog(Clone)"));
        Assert.Same(levelManager.levelMan.canvas.transform, GameObject.Find("GameOver(Clone)").transform.parent);
        Assert.False(Pc.GetComponent<SpriteRenderer>().enabled);
        NoErrors();
    }

    [Fact]
    public void HealthPickupsHealEightPercentUpToTheMaximum()
    {
        NewGame();
        Hp.PlayerDamaged(30);
        Run(0.6f);
        var drop = Object.Instantiate(Ge.hpDrop, At + new Vector3(3, 0, 0), Quaternion.identity);
        Run(0.02f);
        drop.transform.position = At;
        Run(0.02f);
        // A new game starts at 99; the hit of 30 costs 29 and the drop adds 8, for 78.
        Assert.Equal(99 - 29 + 8, Hp.playerCurrentHealth);
        Assert.True(drop == null);

        // Raising the maximum by 5 gives 104 and fills current health to match.
        Hp.SetMaxHealth(5);
        Assert.Equal((104, 104), (Hp.playerMaxHealth, Hp.playerCurrentHealth));
        // At full health the drop stays and only shows the status message.
        drop = Object.Instantiate(Ge.hpDrop, At, Quaternion.identity);
        Run(0.04f);
        Assert.Equal("Your belly is already full.", Status);
        Assert.True(drop != null);

        // The hit brings health below 104, and the drop is moved away and back so the player
        // touches it anew; the heal then stops at the maximum of 104.
        Hp.PlayerDamaged(4);
        drop.transform.position += new Vector3(3, 0, 0);
        Run(0.02f);
        drop.transform.position = At;
        Run(0.02f);
        Assert.Equal(104, Hp.playerCurrentHealth);
        NoErrors();
    }

    [Fact]
    public void HungerDropsEachSecondThenCostsHealth()
    {
        NewGame();
        var player = playerInfo.pi.player;
        Run(2f);
        Assert.Equal(player.maxHunger, player.currentHunger); // stage 0 never gets hungry
        // From stage 1 on, hunger drops by 1 per second of unpaused time.
        levelManager.levelMan.StageSelector(1);
        Run(2f);
        int hunger = player.currentHunger;
        Run(2f);
        Assert.Equal(hunger - 2, player.currentHunger);
        Ge.PauseEverything();
        Run(2f);
        Assert.Equal(hunger - 2, player.currentHunger);
        Ge.PauseEverything();
        // With hunger at 2, two seconds bring it to 0 without touching hp.
        player.currentHunger = 2;
        int hp = player.hp, health = Hp.playerCurrentHealth;
        Run(2f);
        Assert.Equal(0, player.currentHunger);
        Assert.Equal(hp, player.hp);
        // The next second sets the hungry status and message and costs 1 hp; each further second
        // costs 1 more, so after 3.1 s hp is down 4 and the status text is hidden.
        Run(1f);
        Assert.Equal("Misha has grown hungry.", Status);
        Assert.Equal(PlayerStatus.hungry, player.status);
        Assert.Equal(hp - 1, player.hp);
        Run(3.1f);
        Assert.False(UIManager.uiMan.statusText.activeSelf);
        Assert.Equal(hp - 4, player.hp);
        Assert.Equal(health - 4 * (1 - playerStats.pStats.armor), Hp.playerCurrentHealth);
        Run(1f);
        Assert.False(UIManager.uiMan.statusText.activeSelf);

        // ResetHunger restores full hunger and the normal status.
        playerInfo.pi.ResetHunger();
        Assert.Equal((player.maxHunger, PlayerStatus.normal), (player.currentHunger, player.status));
        NoErrors();
    }

    [Fact]
    public void XPComesOverFramesAndLevelsUpByTheFormulas()
    {
        NewGame();
        var stats = playerStats.pStats;
        // The thresholds to reach levels 2 and 3 are 100 and 303.
        Assert.Equal((100, 303), (stats.toLevelUp[1], stats.toLevelUp[2]));
        // Lowering hunger first shows that the level-up refills it.
        playerInfo.pi.player.currentHunger = 10;
        int max = Hp.playerMaxHealth, bonus = stats.damageBonus;
        // The 120 points arrive over several frames: 0.2 s in, only part has landed.
        stats.XPAdd(120);
        Run(0.2f);
        Assert.InRange(stats.currentXPAmount, 1, 119);
        Run(2.5f);
        // After 2.7 s the player is level 2 with all 120 points, 83 more maximum health filled up
        // and a damage bonus of 4; the level-up panel shows the gains as text.
        Assert.Equal((2, 120), (stats.currentLevel, stats.currentXPAmount));
        Assert.Equal((max + 83, max + 83), (Hp.playerMaxHealth, Hp.playerCurrentHealth));
        Assert.Equal(4, stats.damageBonus);
        Assert.Equal(playerInfo.pi.player.maxHunger, playerInfo.pi.player.currentHunger);
        Assert.Equal(("+83", "+0", "+" + (4 - bonus)), (Text("HPUp"), Text("HungerUp"), Text("DamageUp")));
        var popup = GameObject.Find("LevelUpPanel(Clone)").GetComponent<Animator>();
        // The panel is sliding in at 3 s, sliding out at 7 s and destroyed by 10 s.
        Run(3f);
        Assert.Equal("slideInStats", popup.CurrentState);
        Run(4f);
        Assert.Equal("slideOutStats", popup.CurrentState);
        Run(3f);
        Assert.True(popup == null);
        NoErrors();
    }

    static void Die()
    {
        // 10000 is far above any health reached in these tests, and 5.1 s covers the ghost dog
        // before the game-over screen.
        Hp.PlayerDamaged(10000);
        Run(5.1f);
    }

    [Fact]
    public void FirstGameOverGoesToFirstDeathThenLaterOnesReloadMain()
    {
        NewGame();
        Die();
        // The message is one of three fixed lines.
        Assert.Contains(Text("GameOverMessage"), new[] { "Misha needs a nap.", "Even good dogs fall down.", "Up you get, Misha!" });
        // On the first game over, space loads the firstDeath scene, sets event 35 and saves the
        // player at full health.
        Press("space");
        Assert.Equal("firstDeath", SceneManager.GetActiveScene().name);
        Assert.True(Ge.EventChecker(35));
        var saved = JsonUtility.FromJson<PlayerData>(File.ReadAllText(SaveFile("playerInfo.dat")));
        Assert.Equal(saved.maxHealth, saved.health);
        // Just over a second later event 36 is set and the main scene is loaded, logging one stage
        // 0 load and giving full health.
        Run(1.1f);
        Assert.True(Ge.EventChecker(36));
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Run(3f);
        Assert.Single(Log, l => l.StartsWith("loading data: stage 0"));
        Assert.Equal(saved.maxHealth, Hp.playerCurrentHealth);

        // Reloaded onto the backpack left where Misha died: its note pauses until read.
        Run(1f);
        Input.Click();
        Run(0.5f);
        Input.Click();
        Run(0.1f);
        Press("space");
        Run(1.1f);
        Assert.False(Ge.pauseToggle);
        // After the note is read and the game is unpaused, a second death goes through the
        // Continue button instead; the screen is still up 1.2 s later and gone 0.2 s after that,
        // followed by a second stage 0 load.
        Die();
        Host.Click("Continue");
        Host.Click("Continue");
        Run(1.2f);
        Assert.NotNull(GameObject.Find("GameOver(Clone)"));
        Run(0.2f);
        Assert.Null(GameObject.Find("GameOver(Clone)"));
        Run(3f);
        Assert.Equal(2, Log.Count(l => l.StartsWith("loading data: stage 0")));
        Assert.Equal(saved.maxHealth, Hp.playerCurrentHealth);
        NoErrors();
    }

    [Fact]
    public void ReviveNeedsAdsRemovedWhichTheStoreNeverGrants()
    {
        NewGame();
        // The store reports failure, so ads stay on.
        Host.Click("RemoveAds");
        Assert.Equal("purchase failed", Status);
        Assert.False(Object.FindObjectOfType<IAPController>().adsRemoved);
        Pc.transform.position = new Vector3(2.5f, -4.5f, 0); // the backpack stays off the reload spot
        Run(0.1f);
        Die();
        Assert.Equal("Watch an ad to live again! Start right where you left off.", Text("Question"));
        // With ads on, the revive offer asks for an ad and ReviveYes leaves the player dead;
        // ReviveNo logs the ad offer.
        Host.Click("ReviveYes");
        Run(0.1f);
        Assert.True(Hp.dead);
        Host.Click("ReviveNo");
        Run(0.02f);
        Assert.Contains(Log, l => l.Contains("ad offer"));
        Run(3.5f);

        // Granting the purchase by hand makes the next death offer a plain revive with no ads
        // offer.
        Object.FindObjectOfType<IAPController>().PurchaseResults(true);
        Assert.Equal("purchase complete!", Status);
        Die();
        Assert.Equal(("Revive?", "Restart Here"), (Text("Question"), Text("ReviveYes Text")));
        Assert.Null(GameObject.Find("AdsOffer"));
        // Reviving restores full health, makes the player invincible and switches to music track
        // 0.
        Host.Click("ReviveYes");
        Assert.Equal(Hp.playerMaxHealth, Hp.playerCurrentHealth);
        Assert.True(Hp.invincible && !Hp.dead);
        Assert.Equal("music0", musicController.mcCon.GetComponent<AudioSource>().clip.name);
        // After 0.6 s a second prompt asks for confirmation; confirming closes the game-over
        // screen and unpauses.
        Run(0.6f);
        Assert.Equal(("Ready?", "Yes"), (Text("Question"), Text("ReviveYes Text")));
        Host.Click("ReviveYes");
        Run(0.02f);
        Assert.Null(GameObject.Find("GameOver(Clone)"));
        Assert.False(Ge.pauseToggle);
        // The first hit lands during invincibility and costs nothing; 0.5 s later invincibility is
        // over and 20 damage costs 19.
        Hp.PlayerDamaged(20);
        Assert.Equal(Hp.playerMaxHealth, Hp.playerCurrentHealth);
        Run(0.5f);
        Assert.False(Hp.invincible);
        Hp.PlayerDamaged(20);
        Assert.Equal(Hp.playerMaxHealth - 19, Hp.playerCurrentHealth);
        NoErrors();
    }

    [Fact]
    public void ButtonsDoNothingWhilePausedAndARunningDashIsNotRestarted()
    {
        NewGame();
        Ge.EventSetter(36);
        // While paused, the attack and dash buttons do nothing even with event 36 set.
        Ge.PauseEverything();
        Host.Click("AttackButton");
        Host.Click("DashButton");
        Run(0.1f);
        Assert.Equal(0, Count("Bark(Clone)"));
        Assert.False(Pc.dashOn);

        Ge.PauseEverything();
        // Joystick button 2 starts a dash; pressing it again one frame later does not restart it,
        // as the scale keeps growing by 0.04 instead of dropping back.
        Press("joystick1button2");
        float size = Pc.transform.localScale.x;
        Press("joystick1button2");
        Assert.Equal(size + 0.04f, Pc.transform.localScale.x, 3);
        Host.Click("AttackButton");
        Run(0.02f);
        Assert.Equal(1, Count("Bark(Clone)"));
        NoErrors();
    }

    [Fact]
    public void LargeXPGainsComeFiftyAFrameAndLevelUpOnceAFrame()
    {
        NewGame();
        var stats = playerStats.pStats;
        // The level may rise by at most one between frames.
        stats.XPAdd(610);
        int level = stats.currentLevel;
        for (int i = 0; i < 20; i++)
        {
            Run(0.02f);
            Assert.InRange(stats.currentLevel, level, level + 1);
            level = stats.currentLevel;
        }
        // The gain ends at level 4 with 650 experience.
        Assert.Equal((4, 650), (stats.currentLevel, stats.currentXPAmount));
        // Maximum health is 99 plus the 83, 133 and 188 gained at levels 2, 3 and 4.
        Assert.Equal(99 + 83 + 133 + 188, Hp.playerMaxHealth);
        Assert.Equal(16, stats.damageBonus);
        NoErrors();
    }
}
