/*
 * Exercises the save system through the running game: slot cards on the title screen, new games,
 * saving and loading a slot, game over records, settings, volume, stats, the intro text, the
 * continue button and the type check on binary save files. Each test drives the game with clicks,
 * held keys and timed runs, then reads back scene objects, singleton fields, the log or the files
 * under the save folder. Several tests save, call Restart and check what the next start reads, so
 * the order of writes and restarts inside a test matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SavesTests : GameTest
{
    /// <summary>
    /// GameObject.Find returns null when no object has that name, so a missing card fails at the
    /// following .transform access rather than at an assertion.
    /// </summary>
    static GameObject Card(int slot) => GameObject.Find("SaveSlot" + slot);

    static PlayerData SavedData(string path) => JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));

    /// <summary>
    /// Builds the 50-entry trigger string that saves are compared against: each index gives "t"
    /// when it is in the list and "f" otherwise, always followed by "*". For example Flags(29, 38)
    /// is 100 characters with "t" at entries 29 and 38. Indexes outside 0 to 49 are ignored and
    /// duplicates change nothing.
    /// </summary>
    static string Flags(params int[] on)
    {
        var s = "";
        for (int i = 0; i < 50; i++) s += (Array.IndexOf(on, i) >= 0 ? "t" : "f") + "*";
        return s;
    }

    /// <summary>
    /// One more frame runs after the release, so the caller sees the state after the key is up, not
    /// the last held frame.
    /// </summary>
    static void Hold(string key, float seconds)
    {
        Input.Hold(key);
        Run(seconds);
        Input.Release(key);
        Engine.Frame();
    }

    [Fact]
    public void SaveSlotCardsShowTheSavedSlotAndTheEmptyOnes()
    {
        // Only slot 1 gets a save, so slots 0 and 2 serve as the empty cases below.
        NewGame(1);
        Restart();

        Assert.True(Card(1).transform.Find("ActiveSave1").gameObject.activeSelf);
        Assert.Equal("99", GameObject.Find("HP1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("1", GameObject.Find("Level1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("0", GameObject.Find("Coins1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Meadow", GameObject.Find("Stage1").GetComponent<TMPro.TextMeshProUGUI>().text);
        foreach (int empty in new[] { 0, 2 })
        {
            // An empty slot must show its empty marker and hide the save details, so both objects
            // are checked.
            Assert.True(Card(empty).transform.Find("EmptySlot" + empty).gameObject.activeSelf);
            Assert.False(Card(empty).transform.Find("ActiveSave" + empty).gameObject.activeSelf);
        }
    }

    [Fact]
    public void NewGameWipesProgressThenStartsStageZeroAndSaves()
    {
        // A placeholder save, a set event and a nonzero coin count give the new game something to
        // wipe, so each reset below can be seen.
        Directory.CreateDirectory(Saves);
        File.WriteAllText(SaveFile("playerInfo2.dat"), "{}");
        gameEventManager.geMan.EventSetter(3);
        statTracker.st.coinCollected = 7;

        Host.Click("NewGame2");
        // Checked after half a second, before the scene change, to show the wipe comes first.
        Run(0.5f);
        Assert.False(File.Exists(SaveFile("playerInfo2.dat")));
        Assert.False(gameEventManager.geMan.EventChecker(3));
        Assert.Equal(0, statTracker.st.coinCollected);

        // By now the main scene has loaded and the fresh save must have been written again for
        // slot 2.
        Run(3f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        // The first two slots hold items 0 and 1 and the third holds ID -1; only item 0 is
        // equipped.
        Assert.Equal(new[] { 0, 1, -1 }, Inventory.inv.items.GetRange(0, 3).ConvertAll(i => i.ID));
        Assert.True(Inventory.inv.EquipmentCheck(0));
        Assert.False(Inventory.inv.EquipmentCheck(1));
        Assert.Equal(0, levelManager.levelMan.currentStage);
        Assert.NotNull(GameObject.Find("Meadow(Clone)"));
        Assert.True(gameEventManager.geMan.EventChecker(29));
        Assert.True(File.Exists(SaveFile("playerInfo2.dat")));
        Assert.True(File.Exists(SaveFile("Player2.dat")));
        NoErrors();
    }

    [Fact]
    public void SaveWritesTheSlotsProgressAndPlayerFiles()
    {
        NewGame(1);
        Hold("d", 1.2f);                                   // the coin, then the Old Bone
        Inventory.inv.AddItem(1);
        gameEventManager.geMan.Save();

        var data = SavedData(SaveFile("playerInfo1.dat"));
        Assert.Equal(0, data.currentStage);
        // Unity's Vector3 == compares within a small tolerance, so float positions are checked
        // this way instead of with Assert.Equal.
        Assert.True(new Vector3(data.playerPosX, data.playerPosY) == new Vector3(8.5f, -2.5f));
        Assert.Equal((1, 0, 99, 99, 1, 1), (data.level, data.exp, data.health, data.maxHealth, data.armor, data.damageBonus));
        Assert.Equal(Flags(29, 38), data.savedTriggers);
        // The item list and the amount list use the same "*" separator as the trigger flags.
        Assert.Equal(("0*1*4*", "E*2*1*"), (data.inv, data.invAmount));
        Assert.Equal("Progress Saved", UIManager.uiMan.statusValue.text);
        // The player file is read through SaveSystem rather than as JSON, and must agree with the
        // position in the slot file.
        var player = SaveSystem.LoadPlayer(1);
        Assert.Equal((1, "Meadow"), (player.coins, player.currentStage));
        Assert.True(new Vector3(player.pos[0], player.pos[1]) == new Vector3(8.5f, -2.5f));

        // With loading set, Save must not write the slot file; deleting it first makes a skipped
        // write visible.
        File.Delete(SaveFile("playerInfo1.dat"));
        gameEventManager.geMan.loading = true;
        gameEventManager.geMan.Save();
        Assert.False(File.Exists(SaveFile("playerInfo1.dat")));
        NoErrors();
    }

    [Fact]
    public void LoadOnASlotCardRestoresTheSavedGame()
    {
        NewGame(1);
        Inventory.inv.AddItem(1);
        Inventory.inv.AddItem(8);
        Inventory.inv.EquipItem(8);
        gameEventManager.geMan.EventSetter(3);
        // Every changed value here (items, equipment, event, attack type, level, XP, stage,
        // health, position) is checked again after the reload.
        playerAttackTypes.pat.PlayerAttackSelector(BarkType.fire);
        playerStats.pStats.currentLevel = 3;
        playerStats.pStats.currentXPAmount = 40;
        levelManager.levelMan.StageSelector(2);
        Run(2f);
        playerHealthController.hp.playerCurrentHealth = 50;
        Hold("s", 0.4f);
        gameEventManager.geMan.Save();

        Restart();
        Host.Click("Load1");
        // Restart discards the live state, so everything asserted below must come from the slot 1
        // files.
        Run(2.5f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Assert.Equal("Game Loaded", UIManager.uiMan.statusValue.text);
        Assert.Equal(2, levelManager.levelMan.currentStage);
        Assert.True(gameEventManager.geMan.EventChecker(3) && gameEventManager.geMan.EventChecker(29));
        Assert.Equal(new[] { 0, 1, 8, -1 }, Inventory.inv.items.GetRange(0, 4).ConvertAll(i => i.ID));
        Assert.Equal(2, Inventory.inv.slots[1].GetComponentInChildren<ItemData>().amount);
        Assert.True(Inventory.inv.EquipmentCheck(0) && Inventory.inv.EquipmentCheck(8));
        Assert.Equal((3, 40, 3, 1), (playerStats.pStats.currentLevel, playerStats.pStats.currentXPAmount, playerStats.pStats.armor, playerStats.pStats.damageBonus));
        // Current health comes back as saved, while the maximum is checked against its own
        // expected value.
        Assert.Equal((50, 107), (playerHealthController.hp.playerCurrentHealth, playerHealthController.hp.playerMaxHealth));
        Assert.Equal(BarkType.fire, playerAttackTypes.pat.attack);
        Assert.True(playerController.pCon.transform.position == new Vector3(2.5f, -2.5f));
        // Position is checked right after the load and again half a second later, where the test
        // expects y to be -4.5.
        Run(0.5f);
        Assert.True(playerController.pCon.transform.position == new Vector3(2.5f, -4.5f));

        gameEventManager.geMan.EventSetter(7);             // a flag of this session, never saved
        // A second load while event 7 is set shows that loading replaces the flags from the save
        // rather than merging them.
        SceneManager.LoadScene("titleScreen");
        Run(0.1f);
        Host.Click("Load1");
        Run(2.5f);
        Assert.True(gameEventManager.geMan.EventChecker(3) && !gameEventManager.geMan.EventChecker(7));
        NoErrors();
    }

    [Fact]
    public void GameOverRecordsTheDeathAndTheBackpackWaitsInThatStage()
    {
        NewGame(1);
        Hold("d", 0.6f);
        // 500 damage is enough for the game over screen to appear within the following 5.2
        // seconds.
        playerHealthController.hp.PlayerDamaged(500);
        Run(5.2f);
        Assert.NotNull(GameObject.Find("GameOver(Clone)"));
        // The death record is written per slot as pd1.dat, never as the slotless pd.dat.
        Assert.True(File.Exists(SaveFile("pd1.dat")));
        Assert.False(File.Exists(SaveFile("pd.dat")));
        Assert.True(gameEventManager.geMan.EventChecker(40));

        Input.Press("space");
        Run(2.6f);                                         // firstDeath, then main reloads the save
        var button = UIManager.uiMan.inventoryButton.GetComponentInChildren<Image>();
        var pack = GameObject.Find("Backpack(Clone)");
        Assert.True(pack.transform.position == new Vector3(5.5f, -2.5f));
        // The inventory button must show the second backpack image while the backpack waits in
        // this stage.
        Assert.Same(UIManager.uiMan.backPackImages[1], button.sprite);
        pack.transform.position += new Vector3(0, -10, 0); // left unfound: Misha's place is restored onto it

        // Changing stage with the backpack unfound must log that it is elsewhere, and set the
        // button image only once.
        levelManager.levelMan.StageSelector(1);
        Run(2f);
        Assert.Contains("backpack not in this stage!", Log);
        Assert.Single(Log, l => l.StartsWith("setting backpack image"));
        NoErrors();
    }

    [Fact]
    public void ToggledSettingsAreBroadcastSavedAndReadOnTheNextStart()
    {
        // A short first run is enough for the settings file to exist.
        Run(0.1f);
        Assert.True(File.Exists(SaveFile("settings.dat")));
        var sfx = sfxController.sfxCon.GetComponent<AudioSource>();

        SettingsManager.sm.ToggleSettings((int)SettingType.music);
        Assert.False(SettingsManager.sm.CheckSettings(SettingType.music));
        // Turning music off also sets the effects source to zero volume at once.
        Assert.Equal(0f, sfx.volume);

        SettingsManager.sm.ToggleSettings((int)SettingType.vibration);
        Restart();
        Run(0.1f);
        Assert.False(SettingsManager.sm.currentSettings.musicOn);
        Assert.False(SettingsManager.sm.currentSettings.vibrationOn);
        // Tight zoom was never toggled, so it must still read as off after the restart.
        Assert.False(SettingsManager.sm.currentSettings.tightZoomOn);

        // The zoom and music toggles only have listeners in the main scene, so a game is started
        // before they are clicked.
        NewGame();                                         // the subscribers in main
        var lens = GameObject.FindGameObjectWithTag("vCam").GetComponent<Cinemachine.CinemachineVirtualCamera>();
        sfx = sfxController.sfxCon.GetComponent<AudioSource>();
        var music = musicController.mcCon.GetComponent<AudioSource>();
        Host.Click("ToggleZoom");
        Assert.Equal(3.2f, lens.m_Lens.OrthographicSize);
        // The music click also moves the lens size, and the final assertion still expects both the
        // music and zoom toggles to show on.
        Host.Click("ToggleMusic");                         // tight zoom still on: it flips back
        Assert.Equal(5.77f, lens.m_Lens.OrthographicSize);
        Assert.Equal((0.34f, 0.17f), (sfx.volume, music.volume));
        Assert.True(UIManager.uiMan.musicOn.isOn && UIManager.uiMan.zoomOn.isOn);
    }

    [Fact]
    public void VolumeIsCappedMutedAndAMutedGameStartsMuted()
    {
        var sfx = sfxController.sfxCon.GetComponent<AudioSource>();
        var music = musicController.mcCon.GetComponent<AudioSource>();
        // A second volumeManager added later must not take over: the effects volume stays where it
        // was.
        Engine.Build(() => Scenes.Add<volumeManager>(Scenes.Obj("Copy"), v => v.currentVolumeLevel = 1f));
        Run(0.02f);
        Assert.Equal(0.34f, sfx.volume);                   // a later scene's copy changes nothing
        // Destroying the current manager lets the next one, built with level 1, become the active
        // one.
        UnityEngine.Object.Destroy(volumeManager.vman.gameObject);
        Run(0.02f);
        Engine.Build(() =>                                 // a title scene whose manager holds level 1
        {
            Scenes.Add<volumeManager>(Scenes.Obj("VolumeManager"), v => v.currentVolumeLevel = 1f);
            Scenes.ButtonObj("Mute", GameObject.Find("Canvas"), () => volumeManager.vman.MuteGlobalVolume());
        });
        Run(0.02f);
        // Level 1 gives effects 0.8 and music 0.4 here, while unmuting below restores 1 and 0.5.
        Assert.Equal((0.8f, 0.4f), (sfx.volume, music.volume));

        Host.Click("Mute");
        Assert.Equal((0f, 0f), (sfx.volume, music.volume));
        Assert.True(statTracker.st.volumeMuted);
        Host.Click("Mute");
        Assert.Equal((1f, 0.5f), (sfx.volume, music.volume));
        Assert.False(statTracker.st.volumeMuted);
        // The third click leaves the game muted, which the restart below must keep.
        Host.Click("Mute");

        NewGame();                                         // saving writes the stats file
        Restart();
        Run(0.1f);
        Assert.True(statTracker.st.volumeMuted);
        Assert.Equal(0f, volumeManager.vman.currentVolumeLevel);
        Assert.Equal(0f, sfxController.sfxCon.GetComponent<AudioSource>().volume);
        UnityEngine.Object.Destroy(volumeManager.vman.gameObject);
        Run(0.02f);
        // A fresh manager starting at level 0 still leaves the game muted, because the muted flag
        // from the stats is kept.
        Engine.Build(() => Scenes.Add<volumeManager>(Scenes.Obj("VolumeManager")));   // starts at 0
        Run(0.02f);
        Assert.True(statTracker.st.volumeMuted);
        Assert.Equal(0f, sfxController.sfxCon.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void StatsAreCountedShownKeptOverARestartAndReset()
    {
        NewGame();
        Hold("d", 0.6f);                                   // the coin
        Hold("a", 0.6f);
        // Ends above a pot so the bark on "z" destroys one object.
        Hold("s", 1.2f);                                   // above a pot
        Input.Press("z");
        Run(1f);
        Assert.Equal((1, 1), (statTracker.st.coinCollected, statTracker.st.objDestroyed));
        // The title texts must show the same counts as the tracker.
        Assert.Equal(("1", "1"), (GameObject.Find("Destroyed").GetComponent<TMPro.TextMeshProUGUI>().text, GameObject.Find("Money").GetComponent<TMPro.TextMeshProUGUI>().text));
        gameEventManager.geMan.Save();

        Restart();
        Run(0.1f);
        Assert.Equal((1, 1), (statTracker.st.coinCollected, statTracker.st.objDestroyed));
        // The stats reset is clicked inside a loaded game; it clears destroyed objects but keeps
        // collected coins.
        Host.Click("Load0");
        Run(2f);
        Host.Click("ResetStats");
        Assert.Equal("Stats Reset", UIManager.uiMan.statusValue.text);
        Assert.Equal((1, 0), (statTracker.st.coinCollected, statTracker.st.objDestroyed));
        // Another restart shows the reset count was also saved.
        Restart();
        Run(0.1f);
        Assert.Equal(0, statTracker.st.objDestroyed);
        NoErrors();
    }

    [Fact]
    public void IntroTextTypesAdvancesOnClicksThenStartsANewGame()
    {
        TMPro.TextMeshProUGUI text = null;
        Engine.Build(() =>
        {
            var intro = Scenes.Obj("Intro", GameObject.Find("GameLoader"));
            text = Scenes.Add<TMPro.TextMeshProUGUI>(intro);
            var sound = Scenes.Add<AudioSource>(intro, a => a.clip = new AudioClip("type", 0.02f));
            // Builds a standalone intro under the game loader with two lines, the first holding a
            // bold tag.
            Scenes.Add<AutoText>(intro, t => { t.textBox = text; t.typewriterSound = sound; t.typewriterText = new[] { "Misha <b>woke</b> up.", "Off to the meadow we go!" }; });
        });
        var seen = new List<string>();
        // One text snapshot per frame for 25 frames records how far the typing has got.
        for (int i = 0; i < 25; i++) { Engine.Frame(); seen.Add(text.text); }
        Assert.Contains("Misha <b>w", seen);
        // Every snapshot has as many "<" as ">", so a tag is never shown half typed.
        Assert.All(seen, s => Assert.Equal(s.Split('<').Length, s.Split('>').Length));
        // Once the first line is finished, more text starting with a size tag is added after it.
        Assert.StartsWith("Misha <b>woke</b> up. \n \n <size=9>", text.text);

        Run(0.6f);
        Input.Click();
        Run(0.3f);
        // A click after the first line moves on, and 0.3 seconds types only part of the second
        // line.
        Assert.Equal("Off to the mea", text.text);
        Input.Click();                                     // finishes the typing
        Engine.Frame();
        Assert.StartsWith("Off to the meadow we go! ", text.text);
        Run(0.6f);
        // The last click ends the intro: its object is gone, the wipe message is logged and the
        // main scene loads.
        Input.Click();
        Run(1.1f);
        Assert.Null(GameObject.Find("Intro"));
        Assert.Contains("Wiped player info. (stats remain)", Log);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheLoadButtonLoadsTheLastSlotOnceAndAMissingSaveChangesNothing()
    {
        // Builds a Continue button with a loadListener, a sound number and a new game button; it
        // is called again after each Restart.
        void Listener() => Engine.Build(() =>
        {
            var canvas = GameObject.Find("Canvas");
            var button = Scenes.ButtonObj("Continue", canvas);
            Scenes.Add<loadListener>(button.gameObject, l => { l.sfxNumber = 2; l.newGameButton = Scenes.Obj("NewGameButton", canvas); });
        });
        Listener();
        Run(0.02f);
        Host.Click("Continue");
        // Two quick clicks with no save must log the missing-file error only once.
        Host.Click("Continue");
        Run(1f);
        Assert.Single(Log, l => l == "Error: No save file exists at " + SaveFile("playerInfo.dat"));
        Assert.Equal("titleScreen", SceneManager.GetActiveScene().name);
        // A failed load must leave both loading flags cleared.
        Assert.False(gameEventManager.geMan.loading || levelManager.willLoadSoon);

        NewGame(1);
        Restart();
        Listener();
        Run(0.02f);
        Host.Click("Continue");
        Run(2f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        Assert.Equal("Game Loaded", UIManager.uiMan.statusValue.text);
        Assert.True(gameEventManager.geMan.EventChecker(29));
        NoErrors();
    }

    [Fact]
    public void SaveFilesHoldingOtherTypesAreRefused()
    {
        void Write(string name, object content)
        {
            Directory.CreateDirectory(Saves);
            using var file = File.Create(SaveFile(name));
            new BinaryFormatter().Serialize(file, content);
        }
        // A Settings object in the stats file and a System.Version in slot 1 are both valid binary
        // data but the wrong type.
        Write("playerStats.dat", new Settings());          // a game type, but not the stats
        Write("Player1.dat", new Version(1, 2));           // a type from outside the game
        Restart();

        // Both refusals are reported in this order, each as a SerializationException.
        Assert.Equal(new[] { "Unexpected type in save file: System.Version", "Unexpected type in stats file: Settings" },
            Engine.Errors.ConvertAll(e => e.Message));
        Assert.True(Engine.Errors.TrueForAll(e => e is SerializationException));
        // After the refusals the stats keep their starting values and slot 1 shows no save.
        Assert.Equal(0, statTracker.st.coinCollected);
        Assert.False(Card(1).transform.Find("ActiveSave1").gameObject.activeSelf);
    }
}
