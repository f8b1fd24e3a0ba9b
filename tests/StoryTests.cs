/*
 * Scripted play-throughs that check dialogue, clue, choice, quest, cutscene, timeline, switch,
 * kill-zone, trigger-effect and push-block behaviour in a freshly started game. Each test calls
 * NewGame, builds its scene pieces inside Engine.Build, drives the player by holding or pressing
 * keys between Run steps, and then asserts on the singleton managers, the scene objects and the
 * log. The static helpers share only the live singletons they read. Each test ends with NoErrors
 * to require a run without logged errors.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using Xunit;

public class StoryTests : GameTest
{
    static dialogueManager Dm => dialogueManager.dman;
    /// <summary>
    /// Reads the pause flag on the game event manager, which both dialogue and timelines are
    /// expected to set.
    /// </summary>
    static bool Paused => gameEventManager.geMan.pauseToggle;
    static Vector3 At => playerController.pCon.transform.position;

    /// <summary>
    /// Holds a movement key for the given time, then releases it and runs one more short step so
    /// the next action starts from a standstill.
    /// </summary>
    static void Walk(string key, float seconds)
    {
        Input.Hold(key);
        Run(seconds);
        Input.Release(key);
        Run(0.02f);
    }

    /// <summary>Clicks through an open dialogue until it closes.</summary>
    static void Talk()
    {
        // Clicks every half second and gives up after 30 clicks, so a dialogue that never closes
        // fails the assert after about 15 seconds instead of hanging.
        for (int n = 0; Dm.dialogueActive && n < 30; n++) { Input.Click(); Run(0.5f); }
        Assert.False(Dm.dialogueActive);
    }

    /// <summary>
    /// A box size of zero leaves the object without a collider. Any positive size adds a square box
    /// of that side, which is a trigger unless trigger is false.
    /// </summary>
    static GameObject Obj(string name, float x, float y, float box = 0, bool trigger = true, GameObject parent = null, string tag = null)
    {
        var go = Scenes.Obj(name, parent, tag, x, y);
        if (box > 0) Scenes.Box(go, box, box, trigger);
        return go;
    }

    /// <summary>
    /// The dialogue lines become the talker's pages in order, and its collider is always a trigger.
    /// </summary>
    static dialogueCall Talker(string name, float x, float y, float box, GameObject parent, params string[] lines) =>
        Scenes.Add<dialogueCall>(Obj(name, x, y, box, true, parent), d => d.dialogue = lines);

    [Fact]
    public void TheGhostTalksOncePageByPageWhileTheGameIsPaused()
    {
        NewGame();
        // Walking down and then right leads the player into the ghost's talk trigger. The x
        // position is kept to show the player doesn't move while the dialogue pauses the game.
        Walk("s", 0.8f);
        Walk("d", 1f);
        var x = At.x;
        Assert.True(Dm.dialogueActive && Paused && Dm.namePlate.activeSelf);
        Assert.Equal("Ghost", Dm.name.text);
        const string page = "Boo! Don't be scared, little dog.";
        Assert.StartsWith(Dm.dText.text, page);
        // Text is still being typed, so only a strict prefix of the page is visible. It must be
        // longer than 11 characters and shorter than the whole page.
        Assert.InRange(Dm.dText.text.Length, 11, page.Length - 1);

        // A click during typing finishes the current page instead of turning it, so the full
        // sentence appears and the speaker stays the same.
        Input.Click(); Run(0.1f);
        Assert.Equal(page, Dm.dText.text);
        Run(0.4f);
        Input.Click(); Run(0.5f);
        Assert.Equal(("Misha", "Woof!"), (Dm.name.text, Dm.dText.text));
        GameObject sign = null;                            // another talk trigger meanwhile
        // The sign is placed on the player's own position while the dialogue runs, and the page
        // shown must not change.
        Engine.Build(() => sign = Talker("Sign", At.x, At.y, 1, null, "Keep out.").gameObject);
        Run(0.1f);
        Assert.Equal("Woof!", Dm.dText.text);
        Object.Destroy(sign);
        Input.Click(); Run(0.5f);
        Input.Click(); Run(0.5f);
        Assert.True(Dm.dialogueActive && Paused);
        Assert.Equal(x, At.x);

        // Pressing x closes the dialogue before its last page and unpauses the game. Walking away
        // and back afterwards must not start it again.
        Input.Press("x"); Run(0.1f);
        Assert.False(Dm.dialogueActive || Paused || Dm.dialogueBox.activeSelf || Dm.namePlate.activeSelf);
        Walk("a", 0.6f);
        Walk("d", 0.6f);
        Assert.False(Dm.dialogueActive);
        NoErrors();
    }

    [Fact]
    public void ACluePullsThePlayerNearAndGivesFiveXpOnce()
    {
        NewGame();
        // The clue is four tiles above the spawn point. findClue marks the talker as a clue rather
        // than a plain dialogue.
        Engine.Build(() => Scenes.Add<dialogueCall>(Obj("Clue", 2.5f, 6.5f, 1), d => { d.findClue = true; d.dialogue = new[] { "Paw prints!" }; }));
        Run(0.1f);
        var anim = playerController.pCon.anim;
        Assert.False(anim.GetBool("isSearching"));
        // A short walk up brings the player near the clue without reaching it. The search
        // animation flag and the status text show that it was noticed.
        Walk("w", 0.6f);
        Assert.True(anim.GetBool("isSearching"));
        Assert.Equal("Something catches your attention.", UIManager.uiMan.statusValue.text);

        Walk("w", 1.2f);
        Run(0.2f);
        Assert.True(Dm.dialogueActive);
        Assert.False(anim.GetBool("isSearching"));
        Assert.Equal("Paw prints!", Dm.dText.text);
        Assert.Contains(Object.FindObjectsOfType<floatingNumbers>(), f => f.optionalText == "xp" && f.damageNumber == 7);
        // The 5 XP are asserted after the dialogue closes. Leaving and coming back must neither
        // reopen it nor pay again.
        Talk();
        Assert.Equal(5, playerStats.pStats.currentXPAmount);
        Walk("s", 0.5f);
        Walk("w", 0.5f);
        Assert.False(Dm.dialogueActive);
        Assert.Equal(5, playerStats.pStats.currentXPAmount);
        NoErrors();
    }

    [Fact]
    public void BarkingAtAChoiceAsksAndYesActivatesItsObject()
    {
        NewGame();
        dialogueChoice choice = null;
        GameObject canvas = GameObject.Find("Canvas"), prompt = null, gift = null;
        Engine.Build(() =>
        {
            // The prompt and the gift start inactive. The Yes and No buttons are wired to the
            // choice's own handlers after it exists.
            prompt = Scenes.Inactive(Scenes.Obj("ChoicePrompt", canvas));
            gift = Scenes.Inactive(Scenes.Obj("Gift"));
            choice = Scenes.Add<dialogueChoice>(Obj("Choice", 2.5f, -1.5f, 1), c =>
            {
                c.canvas = canvas; c.prompt = prompt; c.activatedObject = gift;
                c.questionString = "Dig here?";
                c.textDisplay = Scenes.Label("Question", c.gameObject);
            });
            Scenes.ButtonObj("Yes", prompt, choice.YesChoice);
            Scenes.ButtonObj("No", prompt, choice.NoChoice);
        });
        Run(0.1f);
        // On start the choice moves itself under the canvas and writes its question into its
        // label.
        Assert.Equal(canvas.transform, choice.transform.parent);
        Assert.Equal("Dig here?", choice.textDisplay.text);
        Assert.False(prompt.activeSelf);

        // Pressing z inside the choice's trigger opens the prompt and pauses the game. Clicking
        // Yes activates the gift.
        Input.Press("z"); Run(0.1f);
        Assert.True(prompt.activeSelf && Paused);
        Host.Click("Yes");
        Assert.True(gift.activeSelf);
        NoErrors();
    }

    /// <summary>
    /// Asks the game event manager whether the event with this id has been recorded.
    /// </summary>
    static bool Event(int id) => gameEventManager.geMan.EventChecker(id);

    /// <summary>A quest ghost 4 tiles above the spawn (events 21 started, 22 done) and two Bubble Blowers above it.</summary>
    static questTracker QuestGhost()
    {
        questTracker q = null;
        Engine.Build(() =>
        {
            // The ghost sits at y 1.5. The three talkers are children of the ghost with 3-unit
            // triggers at its centre, and the quest tracker toggles them active.
            var ghost = Obj("Ron", 2.5f, 1.5f, 1);
            Scenes.Add<Animator>(ghost);
            var hello = Talker("Hello", 0, 0, 3, ghost, "Find my two bubble blowers?");
            hello.isEventTrigger = true;
            hello.triggerID = 21;
            var chest = Scenes.Prefab("RewardChest");
            Scenes.Add<Animator>(chest);
            Scenes.Add<chestOpening>(chest, c => c.openVFX = Scenes.Effect("Sparkle"));
            q = Scenes.Add<questTracker>(ghost, t =>
            {
                t.firstEncounterDialog = Scenes.Inactive(hello.gameObject);
                t.duringQuestDialog = Scenes.Inactive(Talker("During", 0, 0, 3, ghost, "Any luck?").gameObject);
                t.questCompleteDialog = Scenes.Inactive(Talker("Done", 0, 0, 3, ghost, "You found them!").gameObject);
                t.questUpdateVfx = Scenes.Effect("QuestVFX");
                (t.questGoal, t.questStartedEventID, t.questCompletedEventID) = (2, 21, 22);
                t.goalGameObject = Scenes.Prefab("Bubble Blower");
                t.questUI = Scenes.Prefab("QuestUI");
                Scenes.Label("QuestText", t.questUI);
                t.questTitle = "Bubbles";
                t.reward = chest;
            });
            // Two quest pickups with item id 14 are placed two and four tiles above the ghost, on
            // the player's way up.
            var blower = Scenes.ItemPickup("Blower", 14);
            blower.GetComponent<itemPickup>().isQuestItem = true;
            Object.Instantiate(blower, new Vector3(2.5f, 4.5f, 0), Quaternion.identity);
            Object.Instantiate(blower, new Vector3(2.5f, 6.5f, 0), Quaternion.identity);
        });
        Run(0.1f);
        return q;
    }

    [Fact]
    public void AQuestCountsTwoPickupsThenTheGhostPaysOutAndLeavesForGood()
    {
        NewGame();
        var q = QuestGhost();
        // The first walk up reaches the ghost's greeting. Closing it records event 21, and a
        // second talk brings up the quest tracker UI.
        Walk("w", 1f);
        Assert.Equal("Find my two bubble blowers?", Dm.dText.text);
        Talk();
        Assert.True(Event(21));
        Walk("w", 0.4f);
        Talk();
        var tracker = q.clonedUI.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        // The tracker shows the title, a newline and then found / goal, starting at 0 of 2.
        Assert.Equal("Bubbles\n0 / 2", tracker.text);

        // Each further step up collects one blower. Event 22 is set only at the second pickup, and
        // the ghost then swaps its during-quest dialogue for the completion dialogue.
        Walk("w", 0.6f);
        Assert.Equal("Bubbles\n1 / 2", tracker.text);
        Assert.False(Event(22));
        Walk("w", 0.5f);
        Assert.Equal("Bubbles\n2 / 2", tracker.text);
        Assert.True(Event(22) && q.questCompleteDialog.activeSelf && !q.duringQuestDialog.activeSelf);
        int Blowers() => Inventory.inv.items.Count(i => i.ID == 14);
        Assert.Equal(2, Blowers());

        Walk("s", 1f);
        Assert.Equal("You found them!", Dm.dText.text);
        Talk();
        // Walking onto the ghost after the completion dialogue makes it leave. The player is then
        // moved out and straight back in during the departure, and the single dust burst shows the
        // re-entry does not start a second departure.
        Walk("s", 0.4f);                                   // onto the ghost: it leaves
        playerController.pCon.transform.position = Vector3.zero;   // out and back in meanwhile
        Run(0.04f);
        playerController.pCon.transform.position = q.transform.position;
        Run(1.1f);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "DustBurst(Clone)");
        Run(1f);
        // Both the ghost's tracker and its cloned UI are expected to be destroyed two seconds
        // after it starts leaving.
        Assert.True(q == null && q.clonedUI == null);
        Assert.True(GameObject.Find("RewardChest(Clone)").GetComponent<chestOpening>().giveCoins);
        // One of the two blowers is expected to remain in the inventory after the payout.
        Assert.Equal(1, Blowers());

        // After restarting and loading slot 0, a freshly built quest ghost is expected to be
        // destroyed at once because its completion was saved.
        Restart();
        Host.Click("Load0");
        Run(3f);
        Assert.True(QuestGhost() == null);
        NoErrors();
    }

    [Fact]
    public void ACutsceneTalksThenWaitsForTheAnimatedStateToEndThenGoes()
    {
        NewGame();
        cutSceneManager cut = null;
        Animator dancer = null;
        Engine.Build(() =>
        {
            var text = Scenes.Inactive(Talker("Narrator", 2.5f, -2.5f, 2, null, "Look!").gameObject);
            // The dance state lasts 1 second, and the completion-check behaviour attached to it is
            // what reports its end.
            dancer = Scenes.Add<Animator>(Scenes.Obj("Dancer"), a => a.SetStateLength("dance", 1f));
            dancer.AddBehaviour("dance", new animationCompleteCheck());
            // The first event shows the narrator's dialogue. The second sets the dancer's
            // animSequence to 3 and then waits for the animated state to finish.
            cut = Scenes.Add<cutSceneManager>(Scenes.Obj("CutScene"), c => c.events.AddRange(new[]
            {
                new CutSceneEvent { text = text },
                new CutSceneEvent { animatedObject = dancer.gameObject, animationToPlay = 3 }
            }));
        });
        Run(0.3f);
        Assert.Equal("Look!", Dm.dText.text);
        Talk();
        Run(1f);
        Assert.Equal(3, dancer.GetInteger("animSequence"));
        // The cutscene manager must keep waiting while the dance has not been played.
        Run(2f);
        Assert.False(cut == null);
        // Playing the 1-second dance: after 0.5 s it is not done, and after 1.1 s stateDone is
        // set, animSequence is reset to 0, a message is logged and the cutscene manager is
        // destroyed.
        dancer.Play("dance");
        Run(0.5f);
        Assert.False(dancer.GetBool("stateDone"));
        Assert.False(cut == null);
        Run(0.6f);
        Assert.True(dancer.GetBool("stateDone"));
        Assert.Equal(0, dancer.GetInteger("animSequence"));
        Assert.Contains("Dancer finished playing.", Log);
        Assert.True(cut == null);
        NoErrors();
    }

    [Fact]
    public void ATimelinePausesTheGameUntilNearItsEndAndADialoguePausesIt()
    {
        NewGame();
        PlayableDirector pd = null, mill = null;
        GameObject line = null;
        Engine.Build(() =>
        {
            var go = Obj("Timeline", 2.5f, -0.5f, 1);
            // The timeline lasts 4 seconds. hidePlayer makes the player's sprite transparent while
            // it runs.
            pd = Scenes.Add<PlayableDirector>(go, d => d.duration = 4);
            Scenes.Add<timelineManager>(go, t => { t.pd = pd; t.hidePlayer = true; });
            line = Scenes.Inactive(Talker("Line", 2.5f, -1.5f, 3, null, "Hm?").gameObject);
            mill = Scenes.Add<PlayableDirector>(Scenes.Obj("Windmill"), d => d.duration = 99);
            // The windmill's 99-second director only serves to show the pauser freezing other
            // timelines while the game is paused.
            Scenes.Add<timelinePauser>(mill.gameObject);
            mill.Play();
        });
        Run(0.5f);
        Assert.InRange(mill.time, 0.4, 0.6);
        // Walking up into the timeline trigger pauses the game and sets the player's alpha to 0.
        // The windmill's time must stay frozen while the main timeline advances about one second.
        Walk("w", 0.3f);
        var sprite = playerController.pCon.GetComponent<SpriteRenderer>();
        Assert.True(Paused);
        Assert.Equal(0f, sprite.color.a);
        double frozen = mill.time;
        Run(1f);
        Assert.InRange(pd.time, 0.9, 1.2);
        Assert.Equal(frozen, mill.time);

        // Opening a dialogue during the timeline holds the timeline's time still. After the
        // dialogue closes, the timeline resumes while the game stays paused.
        line.SetActive(true);
        Run(0.2f);
        Assert.True(Dm.dialogueActive);
        double t = pd.time;
        Run(1f);
        Assert.Equal(t, pd.time);
        Talk();
        Assert.True(Paused);
        Run(0.5f);
        Assert.True(pd.time > t);
        // About 2.5 more seconds bring the 4-second timeline near its end. The game then unpauses,
        // the player shows again at full alpha and the windmill resumes.
        Run(2.5f);
        Assert.False(Paused);
        Assert.Contains("done with timeline events", Log);
        Assert.Equal(1f, sprite.color.a);
        Run(0.5f);
        Assert.True(mill.time > frozen);
        NoErrors();
    }

    /// <summary>A step switch that needs the Tennis Ball (id 12), records event 23, removes a gate and shows a bridge.</summary>
    static (triggerStep, GameObject gate, GameObject bridge) Switch(float x, bool destroyOnLoad = false)
    {
        triggerStep step = null;
        GameObject gate = null, bridge = null;
        Engine.Build(() =>
        {
            // The gate is a solid box three units right of the switch, so a switch at x 2.5 puts
            // the gate and its poof effect at x 5.5.
            gate = Obj("Gate", x + 3, 0.5f, 1, false);
            bridge = Scenes.Inactive(Scenes.Obj("Bridge"));
            step = Scenes.Add<triggerStep>(Obj("Switch", x, -0.5f, 1), t =>
            {
                t.triggeredObject = new[] { gate, bridge };
                // Paired by index with triggeredObject: the gate is destroyed and the bridge is
                // activated.
                t.addOrDestroy = new[] { false, true };
                t.destroyVfx = Scenes.Effect("Poof");
                (t.itemActivatedTrigger, t.itemID, t.eventTriggerID) = (true, 12, 23);
                // When set, the switch itself is expected to be destroyed on load once event 23
                // already exists.
                t.destroyOnLoadOnceTriggered = destroyOnLoad;
            });
        });
        Run(0.1f);
        return (step, gate, bridge);
    }

    [Fact]
    public void AStepSwitchOpensOnlyWithItsKeyAndReappliesOnceItsEventIsSet()
    {
        NewGame();
        var (step, gate, bridge) = Switch(2.5f);
        // Stepping on the switch without item 12 pauses the game briefly and changes nothing.
        Walk("w", 0.4f);
        Assert.True(Paused);
        Run(1.5f);
        Assert.False(Paused);
        Assert.False(gate == null || bridge.activeSelf || Event(23));

        Walk("s", 0.4f);
        // With item 12 in the inventory, the step removes the gate, shows the bridge, records
        // event 23 and takes item 12 from the inventory.
        Inventory.inv.AddItem(12);
        Walk("w", 0.4f);
        Run(0.1f);
        Assert.True(gate == null && bridge.activeSelf && Event(23));
        Assert.Equal(new Vector3(5.5f, 0.5f, 0), GameObject.Find("Poof(Clone)").transform.position);
        Assert.DoesNotContain(Inventory.inv.items, i => i.ID == 12);
        Run(1.5f);
        Assert.False(Paused);

        Inventory.inv.AddItem(12);
        (step, gate, bridge) = Switch(10.5f);
        Assert.True(gate == null && bridge.activeSelf);
        Assert.False(step == null);
        Assert.Contains(Inventory.inv.items, i => i.ID == 12);
        (step, gate, bridge) = Switch(14.5f, true);
        Assert.True(step == null && gate == null && bridge == null);
        NoErrors();
    }

    /// <summary>
    /// A solid slime tagged enemy, with the sprite renderer and audio source that are added before
    /// its controller.
    /// </summary>
    static enemyController Enemy(float x, float y) =>
        Scenes.Add<enemyController>(Scenes.Add<AudioSource>(Scenes.Add<SpriteRenderer>(Obj("Slime", x, y, 0.9f, false, null, "enemy")).gameObject).gameObject);

    [Fact]
    public void AKillZoneSwitchesItsObjectsOnceItsLastEnemyIsGone()
    {
        NewGame();
        GameObject zone = null, door = null, bridge = null;
        enemyController a = null, c = null;
        enemyHealthManager b = null;
        Engine.Build(() =>
        {
            door = Scenes.Obj("Door");
            bridge = Scenes.Inactive(Scenes.Obj("Bridge"));
            // The zone is 4 units wide around (10, 10). The door entry is flagged activated and
            // the bridge entry is not, and the asserts show the two ending in opposite states.
            zone = Scenes.Add<triggerEnemyDeath>(Obj("KillZone", 10, 10, 4), z => z.triggers.AddRange(new[]
            {
                new TriggeredObject { activated = true, triggeredObject = door },
                new TriggeredObject { triggeredObject = bridge }
            })).gameObject;
            (a, c) = (Enemy(9, 9), Enemy(9, 11));
            // A third enemy that has only a health manager with 10 maximum health, placed inside
            // the zone.
            b = Scenes.Add<enemyHealthManager>(Scenes.Add<AudioSource>(Scenes.Add<SpriteRenderer>(Obj("Blob", 11, 11, 0.9f, false, null, "enemy")).gameObject).gameObject, h => h.enemyMaxHealth = 10);
        });
        Run(0.1f);
        // All three enemies inside the zone are counted at start. Moving c out to x 20 removes it
        // from the zone's list, so killing a and b alone is enough.
        Assert.Equal(3, zone.GetComponent<triggerEnemyDeath>().enemies.Count);
        c.transform.position = new Vector3(20, 11, 0);
        Run(0.1f);
        a.HurtEnemy(99);
        Run(1f);
        Assert.True(a == null);
        // After only a dies, the zone and both objects must be unchanged.
        Assert.False(zone == null || !door.activeSelf || bridge.activeSelf);
        b.HurtEnemy(99);
        Run(1f);
        // Once b also dies, the zone destroys itself, the door turns off and the bridge turns on,
        // while c survives.
        Assert.True(zone == null && !door.activeSelf && bridge.activeSelf);
        Assert.False(c == null);
        NoErrors();
    }

    [Fact]
    public void AnEventEffectSpawnsItsEffectPlaysItsSoundAndMayRemoveItself()
    {
        NewGame();
        triggerActivated t = null;
        var onTrigger = new UnityEvent();
        Engine.Build(() => t = Scenes.Add<triggerActivated>(Scenes.Obj("Torch"), a =>
        {
            (a.triggerStatus, a.sfxNumber) = (true, 3);
            a.triggerActivatedVFX = Scenes.Effect("Flame");
        }));
        // Invoking a persistent listener calls triggerTurnOn the same way an event set up in the
        // editor would.
        onTrigger.AddPersistentListener(t.triggerTurnOn);
        onTrigger.Invoke();
        // With triggerStatus true, turning on flips it to false, spawns the flame under the torch
        // and plays sound clip number 3.
        Assert.False(t.triggerStatus);
        Assert.Equal(t.transform, GameObject.Find("Flame(Clone)").transform.parent);
        var sfx = sfxController.sfxCon.GetComponent<AudioSource>();
        Assert.True(sfx.isPlaying);
        Assert.Equal("sfx3", sfx.clip.name);

        // With destroyObject set, the next invocation removes the torch one frame later.
        t.destroyObject = true;
        onTrigger.Invoke();
        Run(0.02f);
        Assert.True(t == null);
        NoErrors();
    }

    [Fact]
    public void APushedBlockSlidesOneTileUnlessBlockedAndTheSwitchResetsIt()
    {
        NewGame();
        GameObject block = null, rock = null;
        puzzleReset reset = null;
        Engine.Build(() =>
        {
            // A solid block with a larger 1.3 trigger box around it. The rock one tile above it
            // blocks side 1.
            block = Obj("Block", 2.5f, 1.5f, 1, false);
            Scenes.Box(block, 1.3f, 1.3f, true);
            Scenes.Add<movableBlock>(block, p => p.resetVfx = Scenes.Effect("ResetVFX"));
            // Each tuple is a side number and its local offset: 1 above, 4 below, 2 left, 3 right.
            // The 0.6 triggers report whether that neighbouring tile is blocked or free.
            var sides = new[] { (1, 0f, 1f), (4, 0f, -1f), (2, -1f, 0f), (3, 1f, 0f) };
            foreach (var (n, x, y) in sides)
                Scenes.Add<blockDirectionDetection>(Obj("Side" + n, x, y, 0.6f, true, block), d => d.trigger = n);
            rock = Obj("Rock", 2.5f, 2.5f, 1, false);
            reset = Scenes.Add<puzzleReset>(Obj("ResetSwitch", 0.5f, 0.5f, 1), r =>
            {
                r.resetItems = new[] { block };
                r.buttonStates = new[] { Scenes.Art("up"), Scenes.Art("down") };
            });
            Scenes.Add<SpriteRenderer>(reset.gameObject);
        });
        Run(0.1f);
        Assert.Contains("Block: side 1 blocked.", Log);
        // Pushing up from below finds side 4 free, but the block stays put because side 1 above it
        // is blocked.
        Walk("w", 0.6f);
        Assert.Contains("Block: side 4 free.", Log);
        Run(2f);
        Assert.Equal(new Vector3(2.5f, 1.5f, 0), block.transform.position);

        // Moving the rock away frees side 1, and the player still pressed against side 4 slides
        // the block one tile up to y 2.5.
        rock.transform.position = new Vector3(30, 30, 0);
        Run(0.1f);
        Assert.Equal("Block: side 1 free.", Log.Last(l => l.StartsWith("Block: side 1")));
        Run(1.2f);
        Assert.Equal(new Vector3(2.5f, 2.5f, 0), block.transform.position);
        Assert.True(block.GetComponent<pushBlock>().blockMoved);
        int seen = Log.Count;
        rock.transform.position = new Vector3(2.5f, 3.5f, 0); // against the moved block's side 1
        Run(0.1f);
        // Once the block has moved, its side triggers log nothing new even when the rock blocks
        // its new side 1.
        Assert.DoesNotContain(Log.Skip(seen), l => l.StartsWith("Block: side"));

        // Walking left onto the reset switch shows its down sprite, returns the block to (2.5,
        // 1.5) and clears blockMoved.
        Walk("a", 0.4f);
        Assert.Equal("down", reset.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new Vector3(2.5f, 1.5f, 0), block.transform.position);
        Assert.False(block.GetComponent<pushBlock>().blockMoved);
        NoErrors();
    }

    [Fact]
    public void UnnamedPagesHideTheNamePlateAndTagsAreTypedWhole()
    {
        NewGame();
        // The first page has an empty name and the second is named Ghost.
        Engine.Build(() => Talker("Sign", 2.5f, -2.5f, 2, null, "<b>Keep</b> out, dog.", "Boo").names = new[] { "", "Ghost" });
        var typed = new System.Collections.Generic.List<string>();
        // The text is sampled every 0.02 s. Each sample must have as many < as > and include
        // "<b>K", so the bold tag appears in one step, never half typed.
        for (int n = 0; n < 30; n++) { Run(0.02f); typed.Add(Dm.dText.text); }
        Assert.Contains("<b>K", typed);
        Assert.All(typed, t => Assert.Equal(t.Count(ch => ch == '<'), t.Count(ch => ch == '>')));
        Assert.Equal("<b>Keep</b> out, dog.", typed.Last());
        Assert.False(Dm.namePlate.activeSelf);
        Input.Click(); Run(0.5f);
        Input.Click(); Run(0.5f);
        Assert.Equal(("Ghost", "Boo"), (Dm.name.text, Dm.dText.text));
        Assert.True(Dm.namePlate.activeSelf);
        NoErrors();
    }

    [Fact]
    public void APushBlockStaysWhileThePlayerFacesAway()
    {
        NewGame();
        GameObject block = null;
        Engine.Build(() =>
        {
            block = Obj("Block", 2.5f, 1.5f, 1, false);
            Scenes.Box(block, 1.3f, 1.3f, true);
            Scenes.Add<pushBlock>(block);
        });
        Walk("w", 0.6f);
        // After reaching the block, pressing a turns the player left, and the block must not move.
        // Pressing w to face it again moves it one tile up.
        Input.Press("a");
        Run(2.5f);
        Assert.Equal(new Vector3(2.5f, 1.5f, 0), block.transform.position);
        Input.Press("w");
        Run(1.5f);
        Assert.Equal(new Vector3(2.5f, 2.5f, 0), block.transform.position);
        NoErrors();
    }
}
