using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SavesTests : GameTest
{
    static GameObject Card(int slot) => GameObject.Find("SaveSlot" + slot);

    [Fact]
    public void J1_SaveSlotCardsShowTheSavedSlotAndTheEmptyOnes()
    {
        NewGame(1);
        Restart();

        Assert.True(Card(1).transform.Find("ActiveSave1").gameObject.activeSelf);
        Assert.Equal("99", GameObject.Find("HP1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("1", GameObject.Find("Level1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("0", GameObject.Find("Coins1").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Meadow", GameObject.Find("Stage1").GetComponent<TMPro.TextMeshProUGUI>().text);
        foreach (int empty in new[] { 0, 2 })
        {
            Assert.True(Card(empty).transform.Find("EmptySlot" + empty).gameObject.activeSelf);
            Assert.False(Card(empty).transform.Find("ActiveSave" + empty).gameObject.activeSelf);
        }
    }

    [Fact]
    public void J2_NewGameWipesProgressThenStartsStageZeroAndSaves()
    {
        Directory.CreateDirectory(Saves);
        File.WriteAllText(SaveFile("playerInfo2.dat"), "{}");
        gameEventManager.geMan.EventSetter(3);
        statTracker.st.coinCollected = 7;

        Host.Click("NewGame2");
        Run(0.5f);
        Assert.False(File.Exists(SaveFile("playerInfo2.dat")));
        Assert.False(gameEventManager.geMan.EventChecker(3));
        Assert.Equal(0, statTracker.st.coinCollected);

        Run(3f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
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
    public void J6_ToggledSettingsAreBroadcastSavedAndReadOnTheNextStart()
    {
        Run(0.1f);
        Assert.True(File.Exists(SaveFile("settings.dat")));
        var sfx = sfxController.sfxCon.GetComponent<AudioSource>();

        SettingsManager.sm.ToggleSettings((int)SettingType.music);
        Assert.False(SettingsManager.sm.CheckSettings(SettingType.music));
        Assert.Equal(0f, sfx.volume);

        SettingsManager.sm.ToggleSettings((int)SettingType.vibration);
        Restart();
        Run(0.1f);
        Assert.False(SettingsManager.sm.currentSettings.musicOn);
        Assert.False(SettingsManager.sm.currentSettings.vibrationOn);
        Assert.False(SettingsManager.sm.currentSettings.tightZoomOn);
    }
}
