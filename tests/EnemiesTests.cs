/*
 * Runs the game's enemy and hazard scripts frame by frame in the Engine: each test starts a new
 * game with Stage, builds its objects under one parent with Group, then moves the player into
 * contact or presses z to bark, and runs time forward. Expected health, damage and XP figures
 * depend on the stage and the XP given, because the asserted stats grow with both. Several tests
 * set Random's seed just before a roll, so elite rolls, drops and attack choices come out the same
 * on every run. Run, Engine.Frame and Until advance time, and Until counts 0.02 s per frame.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>Enemies and hazards placed as a stage holds them; the player is moved into contact, barks with z.</summary>
public class EnemiesTests : GameTest
{
    /// <summary>
    /// These read the game's static instances each time they are used, so they follow the player
    /// and stats made by the latest NewGame.
    /// </summary>
    static GameObject Player => playerController.pCon.gameObject;
    static Vector3 P => Player.transform.position;
    static int Hp => playerHealthController.hp.playerCurrentHealth;
    static int Armor => playerStats.pStats.armor;
    static int XP => playerStats.pStats.currentXPAmount;
    static int Kills => statTracker.st.killCount;
    /// <summary>
    /// One bark's damage is 10 plus the player's damage bonus, so expected health stays right
    /// whatever bonus the XP given in Stage brings.
    /// </summary>
    static int BarkDamage => 10 + playerStats.pStats.damageBonus;
    /// <summary>
    /// Coins lying in the scene count as well as coins held, so a drop adds to this whether or not
    /// the player has picked it up yet.
    /// </summary>
    static int Coins => Count("Coin(Clone)") + playerInfo.pi.player.coins;
    /// <summary>
    /// This reads the frequency gain of the perlin noise on the object named Noise. The tests
    /// expect 3 after the jumping boss lands and 2 while the frog attacks.
    /// </summary>
    static float Shake => GameObject.Find("Noise").GetComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>().m_FrequencyGain;
    /// <summary>
    /// This is the second entry of the camera's target group, which the boss tests expect to become
    /// the boss itself.
    /// </summary>
    static Transform CamTarget => Object.FindObjectOfType<CameraMultiLookAt>().targetGroup.m_Targets[1].target;
    /// <summary>
    /// The colour is converted to Color32 so tints compare as whole bytes, such as 165, 83, 83.
    /// </summary>
    static Color32 Tint(Component c) => c.GetComponent<SpriteRenderer>().color;
    /// <summary>
    /// This matches names exactly. FindObjectsOfType in Object.cs skips objects that are not active
    /// in the hierarchy, so hidden clones are not counted.
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>New game, XP given, the game's own stage change; the player then stands on an empty spot.</summary>
    static void Stage(int n, int xp = 0)
    {
        // With xp, half a second runs before the stage change and two seconds after it. The player
        // is moved only at the end, so every test starts at (0, 10, 0) whatever the stage change
        // did.
        NewGame();
        if (xp > 0) { playerStats.pStats.XPAdd(xp); Run(0.5f); }
        if (n > 0) { levelManager.levelMan.StageSelector(n); Run(2f); }
        Player.transform.position = new Vector3(0, 10, 0);
    }

    /// <summary>Objects under one parent, as a stage prefab holds them, waking together.</summary>
    static void Group(Action<GameObject> setup) => Engine.Build(() => setup(Scenes.Obj("Stage Objects")));

    /// <summary>
    /// Offsets are taken from the player's position at the time of the call. With the player at (0,
    /// 10, 0), an offset of (0, 13) puts the arrow trap at (0, 23).
    /// </summary>
    static GameObject Put(GameObject parent, string name, float dx, float dy = 0, string tag = null) =>
        Scenes.Obj(name, parent, tag, P.x + dx, P.y + dy);

    /// <summary>An enemy body: sprite, rigidbody, solid box, hit sound.</summary>
    static GameObject Body(GameObject parent, string name, float dx, string tag = "enemy")
    {
        // The enemy tag is used unless the caller passes another, as the bouncer passes null. The
        // 0.9 box together with a Rigidbody2D gives solid contacts, since Physics2D.Step skips
        // non-trigger pairs where neither side has a body.
        var e = Put(parent, name, dx, 0, tag);
        Scenes.Add<SpriteRenderer>(e);
        Scenes.Add<Rigidbody2D>(e);
        Scenes.Box(e, 0.9f, 0.9f);
        Scenes.Add<AudioSource>(e, a => a.clip = new AudioClip("hit", 0.2f));
        return e;
    }

    static enemyController Slime(float dx, bool moves = false, float every = 2, float detect = 3)
    {
        enemyController ec = null;
        Group(g =>
        {
            var s = Body(g, "Slime", dx);
            // These are the base stats before scaling: 12 health, 3 damage and 22 XP. The tests
            // expect them to grow with the stage and the player's level.
            ec = Scenes.Add<enemyController>(s, c => c.enemy = new Enemy { maxHp = 12, damage = 3, xp = 22, speed = 2, timeBetweenMoves = every, detectRange = detect });
            if (moves) { Scenes.Add<Animator>(s); Scenes.Add<enemyMovement>(s); }
        });
        // One 0.02 s frame, the step Until also counts with, so values the scripts set on their
        // first frame are in place before the caller reads them.
        Run(0.02f);
        return ec;
    }

    static enemyHealthManager Blob(float dx, float flash = 0)
    {
        enemyHealthManager m = null;
        // Base values are 10 health and 20 XP. flash sets how long later hits are ignored after
        // one lands, as the health manager test checks with 1 second.
        Group(g => m = Scenes.Add<enemyHealthManager>(Body(g, "Blob", dx), h => { h.enemyMaxHealth = 10; h.xpToGive = 20; h.flashLength = flash; }));
        Run(0.02f);
        return m;
    }

    /// <summary>
    /// This places the player at an offset from the target without running any frames. For example,
    /// -0.6 puts the player 0.6 to the target's left, inside its 0.9 box.
    /// </summary>
    static void MoveTo(Component c, float dx, float dy = 0) => Player.transform.position = c.transform.position + new Vector3(dx, dy, 0);

    /// <summary>
    /// A tenth of a second lets the physics step see the overlap, so the contact damage has landed
    /// before the caller checks health.
    /// </summary>
    static void Touch(Component c, float dx) { MoveTo(c, dx); Run(0.1f); }

    /// <summary>Runs frames until the condition holds; gives the time it took.</summary>
    static float Until(Func<bool> done, float max = 10f)
    {
        // The limit is checked before every frame. A condition that is already true returns 0, and
        // one that never holds fails the test once t reaches max.
        float t = 0;
        for (; !done(); t += 0.02f) { Assert.True(t < max, "timed out"); Engine.Frame(); }
        return t;
    }

    /// <summary>How far one frame moves it.</summary>
    static float Step(Transform t)
    {
        // Expected values are speed × 0.02; for example, the bouncer's 11 gives 0.22.
        var a = t.position;
        Engine.Frame();
        return (t.position - a).magnitude;
    }

    /// <summary>
    /// This is an exact comparison with z fixed at 0, and the message shows the actual position if
    /// it fails.
    /// </summary>
    static void At(float x, float y, Transform t) => Assert.True(t.position == new Vector3(x, y, 0), t.position.ToString());

    static void Bark() { Input.Press("z"); Run(0.4f); }

    static void BarkUntil(Func<bool> done)
    {
        // At most 40 barks are made. After each press one frame runs, then frames continue until
        // the condition holds or the player's attack has ended, so the next press waits for the
        // current attack to finish.
        for (int i = 0; i < 40 && !done(); i++) { Input.Press("z"); Engine.Frame(); Until(() => done() || playerController.pCon.attacking == null); }
    }

    [Fact]
    public void EnemyControllerScalesFlashesAndPaysOutOnDeath()
    {
        Stage(2, xp: 650); // level 4
        Random.InitState(3);
        var ec = Slime(1.5f);
        var e = ec.enemy;
        // At stage 2 and level 4, the base slime (3 damage, 12 health, 22 XP) is expected at 20
        // damage, 157 health and 113 XP, a normal enemy under seed 3. There is no health bar
        // before the first hit.
        Assert.Equal((EnemyType.normal, 20, 157, 113), (e.type, e.damage, e.maxHp, e.xp));
        Assert.Null(ec.GetComponentInChildren<Slider>());

        int hp = Hp;
        // The contact costs the slime's 20 damage less the player's armor.
        Touch(ec, -0.6f);
        Assert.Equal(hp - (20 - Armor), Hp);

        int told = 0;
        enemyController.EnemyUpdate tell = _ => told++;
        // The static enemyValues event is counted over one bark and unhooked right after, so
        // exactly that one hit must raise it once.
        enemyController.enemyValues += tell;
        MoveTo(ec, -1.5f);
        Input.Press("z");
        // Three frames after pressing z is enough for the hit, but not for the 0.3 s change of the
        // bar's fill colour checked below.
        Run(0.06f);
        enemyController.enemyValues -= tell;
        Assert.Equal((157 - BarkDamage, 1), (e.currentHp, told));
        // The bar appears on the first hit, with a maximum of 157 and the value less one bark's
        // damage.
        var bar = ec.GetComponentInChildren<Slider>();
        Assert.Equal((157f, 157f - BarkDamage), (bar.maxValue, bar.value));
        var fill = bar.fillRect.GetComponent<Image>();
        Assert.Equal(new Color32(242, 70, 7, 255), (Color32)fill.color);
        Run(0.3f);
        Assert.Equal(new Color32(199, 0, 0, 255), (Color32)fill.color);
        NoErrors();

        int xp = XP, kills = Kills;
        BarkUntil(() => e.currentHp <= 78);
        // With health at or below 78, just under half of 157, the body is expected to show the
        // tint 165, 83, 83.
        Assert.Equal(new Color32(165, 83, 83, 255), Tint(ec));
        BarkUntil(() => e.currentHp <= BarkDamage);
        Run(1f); // the floating numbers, which roll dice every frame, are gone
        // Reseeding right before the killing barks makes the drop roll come out the same on every
        // run.
        Random.InitState(3);
        BarkUntil(() => e.currentState == State.dead);
        Assert.Equal(kills + 1, Kills);
        Run(0.46f);
        // The dead enemy is expected to remain for at least 0.46 s and be gone by 0.52 s.
        Assert.True(ec != null);
        Run(0.06f);
        Assert.True(ec == null);
        Run(2.5f);
        // The kill's 113 XP is checked only after the object is gone and 2.5 s more have run.
        Assert.Equal(xp + 113, XP);
        // Seed 3: the drop die shows 1, a health pickup.
        Assert.Equal((1, 0, 0), (Count("HealthPickUp(Clone)"), Count("Coin(Clone)"), Count("ItemPickup(Clone)")));
        NoErrors();
    }

    [Fact]
    public void ElitesAreGrownTintedAndShowTheirBarAtOnce()
    {
        Stage(2, xp: 650);
        Random.InitState(18); // the elite die shows 1
        var ec = Slime(1.5f);
        var e = ec.enemy;
        // At the same stage and level, the elite is expected at 26 damage instead of 20, 210
        // health instead of 157 and 124 XP instead of 113. Its bar shows from the start at full
        // value.
        Assert.Equal((EnemyType.elite, 26, 210, 124, 210f), (e.type, e.damage, e.maxHp, e.xp, ec.GetComponentInChildren<Slider>().value));
        // It is grown to 1.1 times its size, checked to 4 decimals, and carries a TextMeshProUGUI
        // somewhere below it.
        Assert.Equal(1.1f, ec.transform.localScale.x, 4);
        Assert.NotNull(ec.GetComponentInChildren<TMPro.TextMeshProUGUI>());

        Random.InitState(18);
        var m = Blob(-1.5f);
        // The same seed makes the health manager elite as well, and its 10 health and 20 XP become
        // 105 and 90 at this stage and level.
        Assert.Equal((true, 105, 90), (m.eliteMonster, m.enemyMaxHealth, m.xpToGive));
        Assert.NotNull(m.GetComponentInChildren<Slider>());
        // The elite tint is the colour its flashes return to.
        Bark();
        Assert.Equal(new Color32(172, 168, 216, 255), Tint(ec));
        Assert.Equal(new Color32(172, 168, 216, 255), Tint(m));
    }

    [Fact]
    public void EnemyHealthManagerScalesIgnoresHitsDuringTheFlashAndPaysOut()
    {
        Stage(2);
        Random.InitState(3);
        var m = Blob(1.5f, flash: 1f);
        // Stage 2 without extra XP scales 10 health and 20 XP to 32 and 40, and under seed 3 the
        // blob is not elite.
        Assert.Equal((32, 32, 40, false), (m.enemyMaxHealth, m.enemyCurrentHealth, m.xpToGive, m.eliteMonster));
        Bark();
        Assert.Equal(32 - BarkDamage, m.enemyCurrentHealth);
        Bark(); // still flashing
        Assert.Equal(32 - BarkDamage, m.enemyCurrentHealth);

        int xp = XP, kills = Kills, coins = Coins;
        // Once the 1 s flash has run out, hits count again.
        Run(0.5f);
        Bark();
        Run(1f);
        // Seed 2 is set just before the killing barks, so the coin roll comes out the same on
        // every run.
        Random.InitState(2);
        BarkUntil(() => m.addedXP);
        // At death, the box collider is turned off and the kill is counted.
        Assert.Equal((false, kills + 1), (m.GetComponent<BoxCollider2D>().enabled, Kills));
        Run(0.96f);
        // The object stays past 0.96 s and is gone by 1.02 s.
        Assert.True(m != null);
        Run(0.06f);
        Assert.True(m == null);
        Run(1f);
        Assert.Equal((xp + 40, coins + 3), (XP, Coins)); // seed 2: the coin die shows 3
        NoErrors();
    }

    [Fact]
    public void BossBarsCarryTheBossNameAndSubObjectsTakeTheirParentAtOnce()
    {
        Stage(0);
        GameObject shell = null;
        Group(g =>
        {
            // The boss bar should show this object's name. Stage 0 leaves its 20 health unscaled.
            var b = Put(g, "Frog King", 1.5f, 0, "enemy");
            Scenes.Box(b, 2, 2);
            Scenes.Add<SpriteRenderer>(Scenes.Obj("KingSprite", b));
            Scenes.Add<enemyHealthManager>(b, h => { h.enemyMaxHealth = 20; h.isBoss = true; });
            shell = Scenes.Obj("Shell", g);
            // Claw is a sub object placed under Shell, and the test expects a single bark to
            // remove Shell as well.
            Scenes.Add<enemyHealthManager>(Body(shell, "Claw", -1.5f), h => { h.enemyMaxHealth = 10; h.isSubObject = true; });
        });
        Bark();
        // The bar is a clone of the BossHPBar prefab, found by name once the first hit has made
        // it.
        var bar = GameObject.Find("BossHPBar(Clone)");
        Assert.Equal("Frog King", bar.transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(20 - BarkDamage, bar.GetComponentInChildren<Slider>().value);
        Assert.True(shell == null);
        BarkUntil(() => bar == null);
        Run(0.4f); // the killing hit's bar flash ends after the bar is gone
        NoErrors();
    }

    [Fact]
    public void KillsOfControllerEnemiesCountForARunningQuest()
    {
        Stage(0);
        // This raises event 20, the quest's start event, so the quest is already running when the
        // slime dies.
        gameEventManager.geMan.EventSetter(20);
        Group(g =>
        {
            var ui = Scenes.Prefab("QuestUI");
            Scenes.Label("QuestText", ui);
            var ghost = Put(g, "QuestGhost", -6);
            Scenes.Add<questTracker>(ghost, q =>
            {
                (q.questStartedEventID, q.questCompletedEventID, q.questGoal, q.questTitle) = (20, 21, 2, "Slime Hunt");
                (q.goalGameObject, q.questUI, q.questUpdateVfx) = (Scenes.Prefab("Slime"), ui, Scenes.Effect("QuestVFX"));
                q.firstEncounterDialog = Scenes.Obj("First", ghost);
                q.duringQuestDialog = Scenes.Obj("During", ghost);
                q.questCompleteDialog = Scenes.Obj("Complete", ghost);
            });
        });
        var e = Slime(1.5f).enemy;
        BarkUntil(() => e.currentState == State.dead);
        Assert.Equal("Slime Hunt\n1 / 2", GameObject.Find("QuestText").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void EnemyMovementIdlesFarAwayChasesAlongTheLargerAxisAndIsKnockedBack()
    {
        Stage(0);
        // The slime starts 11 units away, with a detect range of 6.
        var ec = Slime(11f, moves: true, every: 1.5f, detect: 6);
        var t = ec.transform;
        var anim = ec.GetComponent<Animator>();
        var start = t.position;
        Run(3f); // more than 10 tiles away
        Assert.Equal((start, State.idle, 0), (t.position, ec.enemy.currentState, Count("Exclamation(Clone)")));

        // The player is 3.7 to the left and 0.3 below, so x is the larger gap. The chase is
        // expected along x only, with input_x -1, input_y 0 and the y position unchanged.
        MoveTo(ec, -3.7f, -0.3f);
        Until(() => Count("Exclamation(Clone)") == 1);
        Assert.Equal((State.chasing, -1f, 0f), (ec.enemy.currentState, anim.GetFloat("input_x"), anim.GetFloat("input_y")));
        // The slime stops within 1.68 of the player on x and switches to attacking.
        Until(() => t.position.x - P.x < 1.68f);
        Assert.Equal((start.y, State.attacking), (t.position.y, ec.enemy.currentState));

        Input.Press("z");
        Until(() => ec.enemy.currentHp < ec.enemy.maxHp);
        float x = t.position.x;
        // It is knocked back 0.4 in 0.2 s, to the right, away from the player on its left.
        Run(0.2f);
        Assert.Equal(x + 0.4f, t.position.x, 3);
        Run(0.3f);
        // Next it moves at 1.2 units a second, 0.024 per frame. After that, the chase speed of 2
        // times the input returns.
        Assert.Equal(1.2f * 0.02f, Step(t), 4);
        Run(0.1f);
        float input = Math.Abs(anim.GetFloat("input_x") + anim.GetFloat("input_y"));
        Assert.Equal(2f * 0.02f * input, Step(t), 4);
        // The exclamation mark shown when the slime spotted the player is gone by now.
        Assert.Equal(0, Count("Exclamation(Clone)"));
        NoErrors();
    }

    [Fact]
    public void RoamingEnemiesOnlyStepWhereTheRayFindsNoWall()
    {
        Stage(0);
        Random.InitState(3);
        var ec = Slime(5f, moves: true);
        var start = ec.transform.position;
        GameObject left = null;
        Group(g =>
        {
            // Walls stand one unit above, right, below and left of the slime. left keeps the last
            // one made, the wall on the left.
            foreach (var d in new[] { Vector3.up, Vector3.right, Vector3.down, Vector3.left })
                Scenes.Box(left = Scenes.Obj("Wall", g, null, start.x + d.x, start.y + d.y));
        });
        // With every side blocked, 8 s of wandering leave the slime where it started.
        Run(8f);
        Assert.Equal((start, State.wandering), (ec.transform.position, ec.enemy.currentState));
        // Freeing the left side is expected to let the next step go left only, with y unchanged.
        Object.Destroy(left);
        Until(() => ec.transform.position != start, 20f);
        Run(0.1f);
        Assert.True(ec.transform.position.x < start.x);
        Assert.Equal(start.y, ec.transform.position.y);
    }

    [Fact]
    public void ContactDamageIsScaledByStageAndSingleUseOnesVanish()
    {
        Stage(2);
        enemyDamageController bush = null, spit = null;
        Group(g =>
        {
            var b = Put(g, "Thorns", 3);
            Scenes.Box(b);
            bush = Scenes.Add<enemyDamageController>(b, d => d.enemyDamageAmount = 4);
            var s = Put(g, "Spit", -3);
            // This is a small trigger box set to vanish on its first hit.
            Scenes.Box(s, 0.4f, 0.4f, true);
            spit = Scenes.Add<enemyDamageController>(s, d => { d.enemyDamageAmount = 4; d.destroyOnHit = true; });
        });
        Run(0.02f);
        // Stage 2 scales the damage of 4 to 14.
        Assert.Equal(14, bush.enemyDamageAmount);
        int hp = Hp;
        Touch(bush, -0.8f);
        Assert.Equal(hp - (14 - Armor), Hp);
        Run(0.5f);
        // The second touch comes half a second after the first and is expected to cost another 14
        // less armor.
        Touch(spit, 0.5f);
        Assert.Equal(hp - 2 * (14 - Armor), Hp);
        // Only the single-use spit is destroyed.
        Assert.True(spit == null && bush != null);
        NoErrors();
    }

    [Fact]
    public void JumpingBossMarksThePlayersSpotAndLandsOnIt()
    {
        Stage(0);
        enemyJump boss = null;
        GameObject mark = null;
        Group(g =>
        {
            var b = Put(g, "Jumper", 10, 0, "enemy");
            // An 8 × 8 trigger box surrounds the boss. The body's own 2 × 2 box is the one
            // switched off during the jump.
            Scenes.Box(b, 8, 8, true);
            Scenes.Add<AudioSource>(b);
            var body = Scenes.Obj("JumperBody", b);
            Scenes.Add<Rigidbody2D>(body);
            Scenes.Add<Animator>(body);
            Scenes.Add<enemyMovement>(body, m => m.isBoss = true);
            mark = Scenes.Obj("JumpMark", b);
            boss = Scenes.Add<enemyJump>(b, j =>
            {
                j.jumpTarget = mark;
                j.bodyCollision = Scenes.Box(body, 2, 2);
                j.sfxList = new[] { new AudioClip("jump", 0.3f), new AudioClip("land", 0.5f) };
            });
        });
        Run(1f);
        // After a second with the player 10 away, the camera has not yet taken the boss.
        Assert.NotEqual(boss.transform, CamTarget);
        // The player stands three units to the boss's left, inside its 8 × 8 box, and within two
        // frames the camera target turns to the boss.
        MoveTo(boss, -3);
        Run(0.04f);
        Assert.Equal(boss.transform, CamTarget);
        // About 3 s later, the mark leaves the boss and is placed on the player's spot.
        Assert.InRange(Until(() => mark.transform.parent == null), 2.9f, 3f);
        var spot = P;
        Assert.Equal(spot, mark.transform.position);
        // The player steps away, but the landing is expected on the marked spot, not on the
        // player.
        Player.transform.position += new Vector3(-2, 1, 0);
        // The jump starts about 1.5 s after the mark is placed, with the body's box switched off.
        Assert.InRange(Until(() => boss.isJumping), 1.45f, 1.55f);
        Assert.False(boss.bodyCollision.enabled);
        var sound = boss.GetComponent<AudioSource>();
        Assert.Equal("jump", sound.clip.name);
        Until(() => !sound.isPlaying);                     // played once, not restarted each frame
        Assert.True(boss.isJumping);
        Until(() => !boss.isJumping);
        // After landing, the boss is on the spot with its box back on, and the mark is hidden and
        // back under the boss. The land clip is playing, there is one dust burst and a shake of 3,
        // and the next wait between jumps is 1 to 4 s.
        Assert.Equal(spot, boss.transform.position);
        Assert.True(boss.bodyCollision.enabled && !mark.activeSelf && mark.transform.parent == boss.transform);
        Assert.True(boss.GetComponent<AudioSource>().isPlaying && boss.GetComponent<AudioSource>().clip.name == "land");
        Assert.True(Count("DustBurst(Clone)") == 1 && Shake == 3);
        Assert.InRange(boss.timeBetweenJumps, 1f, 4f);
        NoErrors();
    }

    [Fact]
    public void MageIdlesPrepsAndFiresOrbsWhileItsFollowerTrails()
    {
        Stage(0);
        Random.InitState(2); // the attack die shows 2: orbs
        enemyMage mage = null;
        delayedFollowPlayer follow = null;
        Group(g =>
        {
            // The root starts at (4, 12) with the player at (0, 10). The follower moves the root,
            // and the mage body is its child.
            var root = Put(g, "Mage", 4, 2);
            follow = Scenes.Add<delayedFollowPlayer>(root, f => { f.speed = 2; f.moveDelay = 1; });
            var body = Scenes.Obj("MageBody", root, "enemy");
            Scenes.Add<SpriteRenderer>(body);
            Scenes.Add<Animator>(body);
            Scenes.Add<enemyHealthManager>(body, h => { h.enemyMaxHealth = 50; h.isBoss = true; });
            Scenes.Add<swirlAttack>(Scenes.Obj("OrbSpawn", body), s => { s.orb = Scenes.Prefab("Orb"); s.orbCount = 3; });
            mage = Scenes.Add<enemyMage>(body, m => { m.idleBaseTime = 1; m.attackBaseTime = 2.5f; });
        });
        var anim = mage.GetComponent<Animator>();
        var f = follow.transform;
        Run(0.5f);
        // The follower has moved 4 − 3.04 = 0.96, which is speed 2 over 0.48 s of the 0.5 s run.
        At(3.04f, 12, f);
        Assert.True(follow.followCheck);
        // PauseEverything acts as a switch: the second call lifts the pause, as the waits that
        // follow it show.
        gameEventManager.geMan.PauseEverything();
        Run(1f);
        At(3.04f, 12, f); // paused: neither follows nor leaves the idle phase
        gameEventManager.geMan.PauseEverything();
        // Prep starts about 0.5 s after the pause is lifted and the attack about 3 s after that.
        // While attacking, the follower stops.
        Assert.InRange(Until(() => anim.GetBool("attackPrep")), 0.5f, 0.54f);
        Assert.InRange(Until(() => anim.GetBool("attacking")), 2.98f, 3.02f);
        Assert.False(anim.GetBool("attackPrep") || anim.GetBool("attackLaser") || follow.followCheck);
        // Orb counts after each wait: one at once, still one 0.98 s on, a second 0.04 s later and
        // a third within 1.5 s more.
        Assert.Equal(new[] { 1, 1, 2, 3 }, new[] { 0, 0.98f, 0.04f, 1.5f }.Select(w => { Run(w); return Count("Orb(Clone)"); }));
        Assert.True(follow.followCheck && !anim.GetBool("attacking"));

        // The player moves to (3, 11). The follower is expected at x 0, the player's old x, after
        // 0.9 s, and at x 3 only after 1.7 s more.
        Player.transform.position += new Vector3(3, 1, 0);
        Run(0.9f);
        At(0, 12, f);
        Run(1.7f);
        At(3, 12, f);
        NoErrors();
    }

    [Fact]
    public void FrogBossAttacksOnItsTimerPanicsAtHalfHealthAndHurtsOnContact()
    {
        Stage(1);
        enemyBossFrog frog = null;
        enemyHealthManager life = null;
        Group(g =>
        {
            var f = Body(g, "Frog", 3);
            Scenes.Add<Animator>(f, a => { a.entryState = "frogIdle"; a.SetStateLength("frogAttack", 0.5f); });
            life = Scenes.Add<enemyHealthManager>(f, h => { h.enemyMaxHealth = 20; h.isBoss = true; });
            frog = Scenes.Add<enemyBossFrog>(f, b => { b.timer = 1; b.damage = 10; b.deathVfx = Scenes.Effect("FrogBurst", 3f); });
        });
        Run(0.02f);
        // Stage 1 scales the frog's 10 damage to 21, and the frog becomes the camera target.
        Assert.Equal((21, frog.transform), (frog.damage, CamTarget));
        int hp = Hp;
        Touch(frog, -0.8f);
        Assert.Equal(hp - (21 - Armor), Hp);

        MoveTo(frog, -1.5f);
        Run(0.5f);
        Bark();
        // This is the frog's tint just after it takes a bark.
        Assert.Equal(new Color32(255, 170, 155, 255), Tint(frog));
        var anim = frog.GetComponent<Animator>();
        Until(() => anim.CurrentState == "frogAttack");
        Assert.True(frog.GetComponent<AudioSource>().isPlaying && Shake == 2);
        float t = Until(() => anim.CurrentState != "frogAttack");
        // From one attack to the next takes 5.68 to 5.76 s in all, measured as the wait for the
        // attack to end plus the wait for the next one.
        Assert.InRange(t + Until(() => anim.CurrentState == "frogAttack"), 5.68f, 5.76f);

        Random.InitState(3);
        var blob = Blob(6);
        // A blob 0.8 to the frog's right is expected to take the frog's contact damage of 21 as
        // well, leaving 10 − 21 = −11.
        blob.transform.position = frog.transform.position + new Vector3(0.8f, 0, 0);
        Run(0.1f);
        Assert.Equal(10 - 21, blob.enemyCurrentHealth);
        BarkUntil(() => life.enemyCurrentHealth <= 0);
        Run(0.5f);
        // One FrogBurst effect appears after the frog dies.
        Assert.Equal(1, Count("FrogBurst(Clone)"));
    }

    [Fact]
    public void CentipedeLaysOutItsBodyAndMovesItThroughFreeTiles()
    {
        Stage(0);
        Random.InitState(4);
        snakeMonster head = null;
        Group(g =>
        {
            var piece = Scenes.Prefab("Segment");
            Scenes.Add<SpriteRenderer>(piece);
            Scenes.Box(piece, 0.8f, 0.8f, true);
            var h = Body(g, "Centipede", 5);
            Scenes.Add<Animator>(h);
            head = Scenes.Add<snakeMonster>(h, s => { s.bodyPiece = piece; s.bodyCount = 3; s.tail = Scenes.Art("tail"); });
        });
        Run(0.02f);
        var h0 = head.transform.position;
        var body = Enumerable.Range(0, 3).Select(i => GameObject.Find("Body " + i).transform).ToArray();
        var was = body.Select(b => b.position).ToArray();
        // The three pieces start one, two and three units left of the head, under the head's
        // parent, and the last one has the tail sprite.
        Assert.Equal(new[] { h0 + Vector3.left, h0 + 2 * Vector3.left, h0 + 3 * Vector3.left }, was);
        Assert.All(body, b => Assert.Equal(head.transform.parent, b.parent));
        Assert.Equal("tail", body[2].GetComponent<SpriteRenderer>().sprite.name);

        // Once the last piece reaches the middle one's old place, every piece has taken the place
        // of the one ahead. The head has moved one unit, but not left into its own body.
        Until(() => body[2].position == was[1]);
        var h1 = head.transform.position;
        Assert.Equal(1f, (h1 - h0).magnitude, 4);
        Assert.NotEqual(was[0], h1); // its own body blocks the way left
        Assert.Equal(new[] { h0, was[0], was[1] }, body.Select(b => b.position));

        Until(() => head.transform.position != h1);
        var d = head.transform.position - h1;
        // d becomes the tile the head has just stepped onto: h1 plus the unit step.
        d = h1 + d / d.magnitude;
        Group(g => Scenes.Box(Scenes.Obj("Rock", g, null, d.x, d.y), 0.2f, 0.2f));
        // A rock on that tile is expected to send the head back to h1 within 0.05 to 0.2 s.
        Assert.InRange(Until(() => head.transform.position == h1), 0.05f, 0.2f);
        Object.Destroy(body[2].gameObject);                // the tail dies
        Until(() => head.transform.position != h1);
        Run(1f);
        // The piece ahead of the dead tail is expected to take the tail sprite.
        Assert.Equal("tail", body[1].GetComponent<SpriteRenderer>().sprite.name);
        NoErrors();
    }

    [Fact]
    public void ArrowTrapFiresOnceThePlayerIsInRangeAndTheArrowHurts()
    {
        Stage(2);
        arrowShooter trap = null;
        Group(g =>
        {
            var arrow = Scenes.Prefab("Arrow");
            Scenes.Box(arrow, 0.3f, 0.3f);
            var thud = Scenes.Add<AudioSource>(arrow, a => a.clip = new AudioClip("thud", 0.2f));
            Scenes.Add<projectile>(arrow, p => { p.hitVFX = Scenes.Effect("ArrowHit"); p.hitSFX = thud; });
            var s = Put(g, "ArrowTrap", 0, 13);
            Scenes.Add<SpriteRenderer>(s);
            Scenes.Add<AudioSource>(s, a => a.clip = new AudioClip("twang", 0.3f));
            // The trap sits 13 above the player, at (0, 23), facing direction 1.
            trap = Scenes.Add<arrowShooter>(s, a => { a.projectile = arrow; a.direction = 1; a.images = new[] { Scenes.Art("trapIdle"), Scenes.Art("trapReady") }; });
        });
        Run(3f);
        // At 13 away the player is out of range, so no arrow appears in 3 s.
        Assert.Equal(0, Count("Arrow(Clone)"));
        // With the player 5 below the trap, the sprite stays trapIdle up to 1.44 s and shows
        // trapReady by 1.54 s, and the arrow is out 0.9 to 1 s after that.
        MoveTo(trap, 0, -5);
        int hp = Hp;
        Run(1.44f);
        Assert.Equal("trapIdle", trap.GetComponent<SpriteRenderer>().sprite.name);
        Run(0.1f);
        Assert.Equal("trapReady", trap.GetComponent<SpriteRenderer>().sprite.name);
        Assert.InRange(Until(() => Count("Arrow(Clone)") == 1), 0.9f, 1f);
        // The arrow is parented to the trap.
        Assert.Equal(trap.transform, GameObject.Find("Arrow(Clone)").transform.parent);
        Until(() => Count("Arrow(Clone)") == 0, 1f);
        // At stage 2 an arrow costs 35 less armor, and one ArrowHit effect appears.
        Assert.Equal((hp - (35 - Armor), 1), (Hp, Count("ArrowHit(Clone)")));
        NoErrors();
    }

    [Fact]
    public void SpikesRiseAndFallWhileThePlayerIsNearAndHurtUnlessIdle()
    {
        Stage(1);
        trapDamage spikes = null;
        Group(g =>
        {
            var s = Put(g, "Spikes", 3);
            Scenes.Box(s, 1, 1, true);
            Scenes.Add<AudioSource>(s, a => a.clip = new AudioClip("spikes", 0.3f));
            Scenes.Add<Animator>(s, a => { a.entryState = "spikeIdle"; a.SetStateLength("spikesDown", 0.3f, "spikeIdle"); });
            spikes = Scenes.Add<trapDamage>(s);
        });
        var anim = spikes.GetComponent<Animator>();
        // With the player 3 away, the spikes come up about 3 s after the start and play their
        // sound.
        Assert.InRange(Until(() => anim.CurrentState == "spikesUp"), 2.98f, 3.04f);
        Assert.True(spikes.GetComponent<AudioSource>().isPlaying);
        int hp = Hp;
        Touch(spikes, 0.5f);
        // At stage 1 a spike hit costs 29 less armor.
        Assert.Equal(hp - (29 - Armor), Hp);
        MoveTo(spikes, 3f);
        // With the player 3 away again, the spikes go down 1.15 to 1.25 s later, then return to
        // idle after spikesDown's 0.3 s.
        Assert.InRange(Until(() => anim.CurrentState == "spikesDown"), 1.15f, 1.25f);
        Until(() => anim.CurrentState == "spikeIdle");
        hp = Hp;
        MoveTo(spikes, 0.5f);
        Run(1f);
        // Standing on idle spikes for a second costs no health.
        Assert.Equal(hp, Hp);
        NoErrors();
    }

    [Fact]
    public void BouncerTurnsBackOnHitsAndHurtsThePlayer()
    {
        Stage(2);
        bounceObject ball = null;
        Group(g =>
        {
            // The bouncer has a null tag instead of enemy. It starts 3 to the player's left,
            // moving right with xDir 1, toward the player.
            ball = Scenes.Add<bounceObject>(Body(g, "Bouncer", -3, null), b => { b.xDir = 1; b.damage = 2; });
            Scenes.Box(Put(g, "Wall", -6), 1, 3);
        });
        var t = ball.transform;
        int hp = Hp;
        // It moves 11 units a second, 0.22 per frame, with y and rotation frozen.
        Assert.Equal(11f * 0.02f, Step(t), 4);
        Assert.Equal(RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation, ball.GetComponent<Rigidbody2D>().constraints);
        Until(() => ball.xDir < 0);
        // Hitting the player turns it back and costs the player 16 less armor, stage 2's scaling
        // of 2 damage.
        Assert.Equal(hp - (16 - Armor), Hp);
        Assert.Equal(11f * 0.02f, Step(t), 4); // back without a pause
        Until(() => ball.xDir > 0);
        var x = t.position.x;
        Run(0.9f);
        // When the wall at -6 turns it back, it waits at least 0.9 s before moving on.
        Assert.Equal(x, t.position.x); // a wall: a pause
        Run(0.2f);
        Assert.True(t.position.x > x);
        NoErrors();
    }
}
