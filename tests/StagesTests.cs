/*
 * Tests stage handling: stage building through the level manager, the exit prompt, the portal
 * item, level select and timed rooms, teleport pads, checkpoints, the pit ledge and when a stage
 * autosaves. Each test starts a new game, moves the player with held keys or builds small objects
 * into the scene, then checks the active stage, spawned clones, pause state, the prompt text and
 * the saved data. Named and Places see only active objects, and Places sorts by x so spawn order
 * does not matter.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using Example;
using TMPro;
using UnityEngine;
using Xunit;

public class StagesTests : GameTest
{
    static gameEventManager Ge => gameEventManager.geMan;
    static levelManager Lm => levelManager.levelMan;
    static playerController Pc => playerController.pCon;

    /// <summary>
    /// The short run after the release lets the game react before the test checks anything.
    /// </summary>
    static void Walk(string key, float seconds)
    {
        Input.Hold(key);
        Run(seconds);
        Input.Release(key);
        Run(0.02f);
    }

    static GameObject[] Named(string name) =>
        Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();

    static Vector3 At(string name) => GameObject.Find(name).transform.position;

    static Vector3[] Places(string name) => Named(name).Select(g => g.transform.position).OrderBy(p => p.x).ToArray();

    /// <summary>
    /// Null when no Prompt exists, so a closed prompt reads as null.
    /// </summary>
    static string PromptText => Object.FindObjectOfType<Prompt>()?.textString.text;

    /// <summary>
    /// Reads the slotless save that the stage tests write.
    /// </summary>
    PlayerData SavedData() => JsonUtility.FromJson<PlayerData>(File.ReadAllText(SaveFile("playerInfo.dat")));

    [Fact]
    public void StageSelectorReplacesTheStageAndSetsUpTheNewOne()
    {
        NewGame();
        // The player is moved far away first, so the reset to the stage start below can be seen.
        Pc.transform.position = new Vector3(9, -9, 0);
        Lm.StageSelector(1);
        // The music clip changes right away, before the stage build finishes.
        Assert.Equal("music1", musicController.mcCon.GetComponent<AudioSource>().clip.name);
        Run(1.75f);

        Assert.Equal(1, Lm.currentStage);
        Assert.Empty(Named("Meadow(Clone)").Concat(Named("MeadowItems(Clone)")));
        Assert.Single(Named("Forest(Clone)"));
        Assert.Single(Named("ForestItems(Clone)"));
        // The camera confiner must be bounded by a 30 by 30 box centred at (15, -15).
        var shape = GameObject.FindGameObjectWithTag("vCam").GetComponent<CinemachineConfiner>().m_BoundingShape2D;
        Assert.Equal(new Vector2(30, 30), shape.GetComponent<BoxCollider2D>().size);
        Assert.Equal(new Vector3(15, -15, 0), shape.transform.position);
        Assert.Equal(new Vector3(2.5f, -2.5f, 0), Pc.transform.position);

        // The monster group must hold three monsters, with the big slime and the two slimes at
        // these places.
        var monsters = GameObject.Find("Monster Group").transform;
        Assert.Equal(3, monsters.childCount);
        Assert.Equal(new Vector3(20, -16, 0), At("Big Slime(Clone)"));
        Assert.Equal(new[] { new Vector3(30, -12, 0), new Vector3(34, -16, 0) }, Places("Slime(Clone)"));
        Assert.Equal(new[] { new Vector3(2.5f, -9.5f, 0), new Vector3(4.5f, -9.5f, 0) }, Places("Pot(Clone)"));
        Assert.Equal(new[] { new Vector3(6.5f, -1.5f, -1) }, Places("Light(Clone)"));
        Assert.Equal(new[] { new Vector3(12.5f, -1.5f, -1) }, Places("BlueLight(Clone)"));
        Assert.Contains("Forest", Named("TitleCard(Clone)").Select(c => c.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.False(Ge.pauseToggle);
        Assert.Equal(1, SavedData().currentStage);
        NoErrors();
    }

    [Fact]
    public void TouchingTheExitAsksNoClosesYesBuildsTheNextFloor()
    {
        NewGame();
        // Down, right, then down again reaches the exit on the first floor.
        Walk("s", 0.4f);
        Walk("d", 3.2f);
        Walk("s", 0.4f);
        Assert.Equal("Exit floor 1?", PromptText);
        Assert.True(Ge.pauseToggle);

        Host.Click("No");
        Run(0.1f);
        Assert.Null(PromptText);
        Assert.False(Ge.pauseToggle);

        // Stepping off and back onto the exit brings the prompt up again for the Yes test.
        Walk("w", 0.3f);
        Walk("s", 0.3f);
        Host.Click("Yes");
        Run(2f);
        Assert.Equal(1, Lm.currentStage);
        Assert.Single(Named("Forest(Clone)"));
        Assert.Null(PromptText);
        Assert.False(Ge.pauseToggle);
        NoErrors();
    }

    /// <summary>
    /// Opens the inventory, picks the portal item, checks its key-item prompt and confirms.
    /// </summary>
    void UsePortal()
    {
        Host.Click("InventoryButton");
        Run(0.1f);
        Host.Click("Dreamy Meadow Portal");
        Run(0.1f);
        Assert.Equal("<color=yellow>Dreamy Meadow Portal</color> is a key item.", PromptText);
        Host.Click("Yes");
        Run(2f);
    }

    [Fact]
    public void PortalItemLeadsToTheHubAndBackToTheRememberedStage()
    {
        NewGame();
        Lm.StageSelector(2);
        Run(2f);
        // The portal is used from stage 2, so the second use must return there.
        Inventory.inv.AddItem(5);
        Ge.EventSetter(39);

        UsePortal();
        Assert.Equal(7, Lm.currentStage);
        Assert.Single(Named("Dreamy Meadow(Clone)"));
        Assert.Equal("inventoryClose", Inventory.inv.GetComponent<Animator>().CurrentState);
        Assert.False(Ge.pauseToggle);

        UsePortal();
        Assert.Equal(2, Lm.currentStage);
        Assert.Empty(Named("Dreamy Meadow(Clone)"));
        Assert.Single(Named("Meadow(Clone)"));
        Assert.False(Ge.pauseToggle);
        NoErrors();
    }

    [Fact]
    public void LevelSelectAndTimedStageBuildTheirStages()
    {
        NewGame();
        GameObject room = null;
        Engine.Build(() =>
        {
            var select = Scenes.Add<levelSelect>(Scenes.Obj("LevelSelect"));
            Scenes.ButtonObj("Stage3", select.gameObject, () => select.StageSelector(3));
        });
        Host.Click("Stage3");
        Run(2f);
        Assert.Equal(3, Lm.currentStage);
        Assert.Single(Named("Forest(Clone)"));

        Engine.Build(() =>
        {
            room = Scenes.Obj("TimedRoom");
            // A one-second timer in a room built for this test: at 0.9 seconds the stage is
            // unchanged, and afterwards the stage is 4 and the room is destroyed.
            Scenes.Add<timedStage>(Scenes.Obj("Timer", room), t => t.stageTimer = 1f);
        });
        Run(0.9f);
        Assert.Equal(3, Lm.currentStage);
        // Unity's == treats a destroyed object as null, so the room is checked with == and !=
        // rather than Assert.Null.
        Assert.True(room != null);
        Run(2.2f);
        Assert.Equal(4, Lm.currentStage);
        Assert.Single(Named("Meadow(Clone)"));
        Assert.True(room == null);
        NoErrors();
    }

    [Fact]
    public void TeleportPadFadesThePlayerOntoItsTarget()
    {
        NewGame();
        Engine.Build(() =>
        {
            var target = Scenes.Obj("PadTarget", null, null, 12.5f, -12.5f);
            var pad = Scenes.Obj("Pad", null, null, 2.5f, -4.5f);
            // The pad is a one-unit trigger box one step below the start, so walking down enters
            // it.
            Scenes.Box(pad, 1, 1, true);
            Scenes.Add<teleport>(pad, t => t.teleportTarget = target);
        });
        var sprite = Pc.GetComponent<SpriteRenderer>();
        Walk("s", 0.4f);
        Assert.True(Ge.pauseToggle);
        // While the fade runs the game is paused and the player is partly transparent.
        Assert.True(sprite.color.a < 1f);

        Run(1f);
        Assert.Equal(new Vector3(12.5f, -12.5f, 0), Pc.transform.position);
        Assert.Equal(new Vector2(12.5f, -12.5f), Pc.lastMove);
        Assert.Equal(1f, sprite.color.a);
        Assert.False(Ge.pauseToggle);
        NoErrors();
    }

    [Fact]
    public void CheckpointRefillsPlacesThePlayerBelowAndSaves()
    {
        NewGame();
        var hp = playerHealthController.hp;
        // Health and hunger are lowered first so the refill can be seen.
        hp.playerCurrentHealth = 40;
        playerInfo.pi.player.currentHunger = 10;
        Walk("s", 0.4f);
        Walk("d", 1.6f);
        Walk("s", 0.4f);
        Assert.Equal("checkpoint reached", UIManager.uiMan.statusValue.text);
        Assert.True(Ge.pauseToggle);

        Run(6f);
        Assert.Equal(hp.playerMaxHealth, hp.playerCurrentHealth);
        Assert.Equal(playerInfo.pi.player.maxHunger, playerInfo.pi.player.currentHunger);
        // After the checkpoint the player stands at (11, -8), and the save holds full health and
        // that y.
        Assert.Equal(new Vector3(11f, -8f, 0), Pc.transform.position);
        Assert.False(Ge.pauseToggle);
        var saved = SavedData();
        Assert.Equal((hp.playerMaxHealth, -8f), (saved.health, saved.playerPosY));
        NoErrors();
    }

    [Fact]
    public void CheckpointDoesNothingWhileLoadingOrBarking()
    {
        NewGame();
        Walk("s", 0.4f);
        Walk("d", 1.6f);
        // The checkpoint is entered while loading is set, so it must not start.
        Ge.loading = true;
        Walk("s", 0.4f);
        Ge.loading = false;
        Assert.False(Ge.pauseToggle);
        Walk("w", 0.4f);

        // A bark on "z" just before stepping back onto the checkpoint; the y check shows the
        // player is inside it.
        Input.Press("z");
        Walk("s", 0.25f);
        Assert.True(Pc.transform.position.y < -5.6f);
        Run(1f);
        Assert.False(Ge.pauseToggle);
        Assert.NotEqual("checkpoint reached", UIManager.uiMan.statusValue.text);
        NoErrors();
    }

    [Fact]
    public void AbovePitKeepsOnPlatformWhileThePlayerIsInside()
    {
        NewGame();
        Engine.Build(() =>
        {
            var ledge = Scenes.Obj("Ledge", null, null, 2.5f, -4.5f);
            Scenes.Box(ledge, 1, 1, true);
            Scenes.Add<abovePit>(ledge);
        });
        Walk("s", 0.3f);
        Assert.True(Pc.onPlatform);
        float ground = Pc.lastMove.y;
        Assert.True(ground > Pc.transform.position.y);

        // Clearing the flag while still inside shows the ledge sets it again on the next short
        // run.
        Pc.onPlatform = false;
        Run(0.02f);
        Assert.True(Pc.onPlatform);

        Walk("w", 0.5f);
        Assert.False(Pc.onPlatform);
        // Once outside, lastMove.y follows the player's own y again.
        Assert.Equal(Pc.transform.position.y, Pc.lastMove.y);
        NoErrors();
    }

    [Fact]
    public void StageAutosavesOnlyBeyondTheSavedStageAndNotWhileLoading()
    {
        NewGame();
        // With the save deleted, reselecting stage 0 must not write one, since 0 is not beyond the
        // saved stage.
        File.Delete(SaveFile("playerInfo.dat"));
        Lm.StageSelector(0);
        Run(2f);
        Assert.False(File.Exists(SaveFile("playerInfo.dat")));

        // Stage 2 is beyond the saved stage, but with loading set no autosave is written.
        Ge.loading = true;
        Lm.StageSelector(2);
        Run(2f);
        Ge.loading = false;
        Assert.Equal(2, Lm.currentStage);
        Assert.False(File.Exists(SaveFile("playerInfo.dat")));
        NoErrors();
    }
}
