/*
 * Tests the item and inventory rules of the example game by driving a fresh game through simulated
 * clicks, drags, key holds and timed frames, then reading the resulting state. Every test starts
 * with NewGame on slot 0, so the starting inventory holds the Red Collar in slot 0, equipped, and
 * one Jelly Beans in slot 1. The static helpers read the game's singletons on each call rather
 * than caching them, so they follow whatever instance is current after a stage reload. The usual
 * order is act, run a short frame so the change takes effect, then assert.
 */
using Example;
using UnityEngine;
using Xunit;

public class ItemsTests : GameTest
{
    [Fact]
    public void ItemDataComesFromTheDataFileAndUnknownIdsGiveTheEmptyItem()
    {
        // Unknown ids still return an item object rather than null; it carries ID -1 and a null
        // Title, which is how the rest of these tests recognise an empty slot.
        NewGame();
        var beans = Inventory.inv.items[1];
        Assert.Equal("Jelly Beans", beans.Title);
        Assert.True(beans.Stackable && beans.Consumable);
        Assert.Equal((5, 25, 40, 2), (beans.Value, beans.Vitality, beans.Hunger, beans.Rarity));
        Assert.Equal("Jelly Beans", beans.Sprite.name);

        var db = Inventory.inv.GetComponent<ItemDatabase>();
        var portal = db.FetchItemByID(5);
        Assert.Equal(("Dreamy Meadow Portal", 1), (portal.Title, portal.Rarity));
        var unknown = db.FetchItemByID(99);
        Assert.Equal(-1, unknown.ID);
        Assert.Null(unknown.Title);
    }

    static Inventory Inv => Inventory.inv;
    /// <summary>
    /// Returns null when the slot holds no item, which the asserts after removals rely on.
    /// </summary>
    static ItemData Data(int slot) => Inv.slots[slot].GetComponentInChildren<ItemData>();
    static string Label(int slot) => Data(slot).GetComponentInChildren<UnityEngine.UI.Text>().text;
    static bool Event(int id) => gameEventManager.geMan.EventChecker(id);
    /// <summary>
    /// Yields null while the status line is hidden, so an assert can tell no message from an empty
    /// one.
    /// </summary>
    static string Status => UIManager.uiMan.statusText.activeSelf ? UIManager.uiMan.statusValue.text : null;
    static playerHealthController Hp => playerHealthController.hp;

    /// <summary>Clicks an item, runs a frame, and answers its prompt with the named button.</summary>
    static string Answer(string item, string button)
    {
        Host.Click(item);
        Run(0.02f);
        string text = Host.Find("PromptText").GetComponent<TMPro.TextMeshProUGUI>().text;
        Host.Click(button);
        Run(0.02f);
        return text;
    }

    /// <summary>
    /// Releasing the key and then running one more frame lets movement stop and trigger contacts
    /// settle before the caller asserts.
    /// </summary>
    static void Walk(string key, float seconds)
    {
        Input.Hold(key);
        Run(seconds);
        Input.Release(key);
        Run(0.02f);
    }

    /// <summary>Clicks through a one-page dialogue and closes it with a key.</summary>
    static void CloseDialogue()
    {
        // The waits and clicks page through the text before the x key closes it; the assert fails
        // the test if the dialogue needs more pages.
        Run(0.4f); Input.Click(); Run(0.5f); Input.Click(); Run(0.1f);
        Input.Press("x"); Run(0.1f);
        Assert.False(dialogueManager.dman.dialogueActive);
    }

    [Fact]
    public void AddStacksAndFillsRemoveClearsEquipTogglesTheBonuses()
    {
        NewGame();
        var stats = playerStats.pStats;
        // Jelly Beans stack, so adding one raises slot 1 to 2 instead of filling slot 2, and the
        // label shows the count.
        Inv.AddItem(1);
        Assert.Equal((2, "2"), (Data(1).amount, Label(1)));
        Assert.Equal(-1, Inv.items[2].ID);
        Inv.RemoveItem(1);
        Inv.RemoveItem(1);
        // The item objects are destroyed on a later frame, so one frame is run before Data(1) is
        // checked for null.
        Run(0.02f);
        Assert.Equal(-1, Inv.items[1].ID);
        Assert.Null(Data(1));
        Inv.AddItem(8);                                    // two Bandanas: equipping marks the first
        Inv.AddItem(8);
        // Bandanas do not stack, so the two land in slots 1 and 2; equipping marks only slot 1 and
        // gives armor 3, replacing the collar's armor 1.
        Inv.EquipItem(8);
        Assert.Equal(("E", "", 3), (Label(1), Label(2), stats.armor));
        Inv.EquipItem(8);
        Inv.RemoveItem(8);
        Inv.RemoveItem(8);
        Run(0.02f);

        // With the collar in slot 0, these 11 ids fill slots 1 to 11, so all 12 slots are taken
        // and item 13 finds no room and is dropped.
        foreach (int id in new[] { 2, 3, 5, 8, 9, 10, 12, 14, 15, 16, 17 }) Inv.AddItem(id);
        Inv.AddItem(13);
        Assert.DoesNotContain(Inv.items, i => i.ID == 13 || i.ID == -1);
        Assert.Equal(12, Object.FindObjectsOfType<ItemData>().Length);

        // By this point the collar in slot 0 is marked again and its bonuses are back: 94 base
        // plus 5 gives 99 max health.
        Assert.Equal(("E", 1, 1, 99, 99), (Label(0), stats.armor, stats.damageBonus, Hp.playerMaxHealth, Hp.playerCurrentHealth));
        // EquipItem takes an item id, not a slot: id 0 toggles the collar off, and id 3, stored in
        // slot 2 by the loop above, is equipped next.
        Inv.EquipItem(0);
        Assert.Equal(("", 0, 0, 94, 94), (Label(0), stats.armor, stats.damageBonus, Hp.playerMaxHealth, Hp.playerCurrentHealth));
        Inv.EquipItem(3);
        // Equipping raises current health along with max, from 94 to 104, which is a +10 bonus.
        Assert.Equal(("E", 3, 3, 104, 104), (Label(2), stats.armor, stats.damageBonus, Hp.playerMaxHealth, Hp.playerCurrentHealth));
        Hp.playerCurrentHealth = 7;
        Inv.EquipItem(3);
        // Unequipping lowers max health back to 94 but leaves the lowered current health of 7
        // unchanged.
        Assert.Equal(("", 0, 0, 94, 7), (Label(2), stats.armor, stats.damageBonus, Hp.playerMaxHealth, Hp.playerCurrentHealth));
        NoErrors();
    }

    [Fact]
    public void InventoryOpensOnlyWithTheBackpackWhosePickupShowsItsDialogThenTheCallToAction()
    {
        NewGame();
        var anim = Inv.GetComponent<Animator>();
        var icon = UIManager.uiMan.inventoryButton.GetComponentInChildren<UnityEngine.UI.Image>();
        Host.Click("InventoryButton");
        Assert.Equal("inventoryClosed", anim.CurrentState);

        // Found by name before it is picked up; the test later expects this reference to compare
        // equal to null once the object is destroyed.
        var pack = Host.Find("Backpack"); // stage 0's, 2 left and 2 down
        Assert.Equal("backpackDropped", icon.sprite.name);
        var dialog = pack.transform.Find("BackpackDialog").gameObject;
        var cta = pack.transform.Find("InventoryCallToAction").gameObject;
        Walk("a", 0.4f);
        Walk("s", 0.4f);
        Assert.True(Event(39));
        Assert.Equal("backpackFound", icon.sprite.name);
        Assert.False(dialog.activeSelf);
        // The pickup's dialog appears only after a delay, so it is still hidden right after
        // contact.
        Run(0.5f);
        Assert.True(dialog.activeSelf);
        Assert.True(dialogueManager.dman.dialogueActive);
        Run(1f);
        Assert.False(cta.activeSelf);
        CloseDialogue();
        // The call to action appears only once the dialogue is closed, and the backpack is
        // destroyed one frame later.
        Assert.True(cta.activeSelf);
        Run(0.02f);
        Assert.True(pack == null);

        Host.Click("InventoryButton");
        Assert.Equal("inventoryOpen", anim.CurrentState);
        Host.Hover("Jelly Beans");
        Run(0.02f);
        Host.Click("InventoryButton");
        Run(0.02f);
        Assert.Equal("inventoryClose", anim.CurrentState);
        // Closing the panel removes the tooltip created by the earlier hover.
        Assert.Null(Object.FindObjectOfType<ToolTip>());

        Walk("d", 0.4f);
        // The damage is far above any maximum health, so the hit kills the player for certain.
        Hp.PlayerDamaged(10000); // a death drops the backpack: the panel stays shut until it is found
        Run(5.2f);
        Host.Click("InventoryButton");
        Assert.Equal("inventoryClose", anim.CurrentState);
        Input.Press("space");
        Run(4f); // main reloads onto the dropped backpack
        Assert.False(Event(40));
        CloseDialogue();
        Host.Click("InventoryButton");
        // The animator is looked up again because the reload may replace the Inventory object that
        // anim was taken from.
        Assert.Equal("inventoryOpen", Inv.GetComponent<Animator>().CurrentState);
        NoErrors();
    }

    [Fact]
    public void DraggingMovesOrSwapsItemsButNotShopItems()
    {
        NewGame();
        Host.Drag("Red Collar", "Slot(Clone)#3");
        Run(0.02f);
        // A drop on an empty slot moves the item, leaving -1 in slot 0.
        Assert.Equal((-1, 0), (Inv.items[0].ID, Inv.items[3].ID));
        Assert.Equal("Red Collar", Data(3).name);
        Host.Drag("Jelly Beans", "Red Collar");
        Run(0.02f);
        // Dropping onto another item swaps the two: the collar goes to slot 1 and the beans to
        // slot 3, and the collar snaps to its new slot's position.
        Assert.Equal((0, 1), (Inv.items[1].ID, Inv.items[3].ID));
        Assert.Equal(("Red Collar", "Jelly Beans"), (Data(1).name, Data(3).name));
        Assert.Equal(Inv.slots[1].transform.position, Data(1).transform.position);

        Engine.Build(() => Object.Instantiate(Scenes.Shop()));
        Run(0.1f);
        var pie = Host.Find("Pie");
        var from = pie.transform.parent;
        Host.Drag("Pie", "ShopSlot(Clone)#4");
        // Shop items refuse the drag, so the Pie keeps both its parent and its position.
        Assert.Equal(from, pie.transform.parent);
        Assert.Equal(from.position, pie.transform.position);
        NoErrors();
    }

    [Fact]
    public void HoverShowsTheItemsTooltipAndASecondHoverKeepsOne()
    {
        NewGame();
        Host.Hover("Jelly Beans");
        Run(0.02f);
        Assert.Equal("<color=white>Jelly Beans</color> \n<color=green>Consumable</color> \nHealth restored: 25% \nHunger: 40  \nA handful of sweet beans.\n \n Value: 5",
            ToolTip.tool.toolText.text);
        Host.Hover("Red Collar");
        Run(0.02f);
        var tips = Object.FindObjectsOfType<ToolTip>();
        // Hovering a second item replaces the first tooltip rather than adding another.
        Assert.Single(tips);
        Assert.Equal("<color=white>Red Collar</color> \nHp: 5  Armor: 1  \n\nA snug collar. Misha never leaves home without it.", tips[0].toolText.text);
        NoErrors();
    }

    [Fact]
    public void ItemPromptsUseEquipAndNameKeyItems()
    {
        NewGame();
        Assert.Equal("Use <color=white>Jelly Beans</color>?\n\n\n \n", Answer("Jelly Beans", "Yes"));
        // At full health the first Jelly Beans leaves health capped at 99 and uses up one of the
        // two beans.
        Assert.Equal((99, 1), (Hp.playerCurrentHealth, Data(1).amount));
        Hp.playerCurrentHealth = 40;
        playerInfo.pi.player.currentHunger = 10;
        Answer("Jelly Beans", "Yes");
        // Beans restore 25% of max health: 25% of 99 is 24.75, and the result of 24 shows the
        // fraction is dropped. Hunger rises by 40, from 10 to 50.
        Assert.Equal(40 + 24, Hp.playerCurrentHealth);
        Assert.Equal(50, playerInfo.pi.player.currentHunger);
        Assert.Equal(-1, Inv.items[1].ID);

        Inv.AddItem(13);
        Assert.Equal("Equip <color=white>Star Tag</color>?\n\n\n \n", Answer("Star Tag", "Yes"));
        // The Star Tag fills slot 1, which the eaten beans freed. Equipping it unmarks the collar
        // and records 13 as the previously equipped id.
        Assert.Equal(("", "E", 13), (Label(0), Label(1), Inv.prevEquipItemID));
        Assert.Equal((0, 2, 94 + 15), (playerStats.pStats.armor, playerStats.pStats.damageBonus, Hp.playerMaxHealth));

        Inv.AddItem(5);
        // Key items show a notice instead of a use or equip question, and answering it leaves no
        // prompt behind.
        Assert.Equal("<color=yellow>Dreamy Meadow Portal</color> is a key item.", Answer("Dreamy Meadow Portal", "No"));
        Assert.Null(Object.FindObjectOfType<Prompt>());
        NoErrors();
    }

    [Fact]
    public void UnequipResetsTheLastEquippedAndOtherConsumablesAndOwnSlotDropsChangeNothing()
    {
        NewGame();
        Inv.AddItem(4);
        // The #1 suffix picks between same-named objects, since stage 0 also holds an Old Bone
        // pickup. After Yes, slot 2 shows no mark and still holds one bone.
        Assert.Equal("Equip <color=white>Old Bone</color>?\n\n\n \n", Answer("Old Bone#1", "Yes"));
        Assert.Equal(("", 1), (Label(2), Data(2).amount));
        Host.Click("Red Collar");
        Run(0.02f);
        // For an item that is already equipped, the prompt's buttons read Unequip and Keep instead
        // of the usual answers.
        Assert.Equal(("Unequip", "Keep"), (Prompt.pr.yesField.text, Prompt.pr.noField.text));
        Host.Click("Yes");
        Run(0.02f);
        Assert.Equal(("", -1, 94), (Label(0), Inv.prevEquipItemID, Hp.playerMaxHealth));
        Inv.AddItem(13);
        Answer("Star Tag", "Yes");
        Assert.Equal(("", "E", 94 + 15), (Label(0), Label(3), Hp.playerMaxHealth));
        // Dropping the Star Tag onto its own slot 3 changes nothing: the id stays in place and so
        // does the object.
        Host.Drag("Star Tag", "Slot(Clone)#3");
        Run(0.02f);
        Assert.Equal((13, "Star Tag"), (Inv.items[3].ID, Data(3).name));
        NoErrors();
    }

    [Fact]
    public void TouchedPickupsAreFoundAddedAndCountedAndDropsSpawnPickups()
    {
        NewGame();
        var bone = GameObject.Find("Old Bone");
        Assert.Equal("Old Bone", bone.GetComponent<SpriteRenderer>().sprite.name);
        // One continuous walk right reaches the stage's Old Bone; picking it up shows the status
        // line, stores id 4 in slot 2 and destroys the pickup.
        Walk("d", 1.2f);
        Assert.Equal("Misha found Old Bone!", Status);
        Assert.Equal(4, Inv.items[2].ID);
        Assert.True(bone == null);

        questTracker quest = null;
        Engine.Build(() =>
        {
            var ghost = Scenes.Obj("QuestGhost", null, null, 30, -30);
            var ui = Scenes.Prefab("QuestUI");
            Scenes.Label("QuestText", ui);
            quest = Scenes.Add<questTracker>(ghost, q =>
            {
                q.questGoal = 2; q.questStartedEventID = 12; q.questCompletedEventID = 13;
                q.questTitle = "Bubbles"; q.questUI = ui; q.questUpdateVfx = Scenes.Effect("QuestVFX");
                q.goalGameObject = Scenes.Prefab("Bubble Blower");
                q.firstEncounterDialog = Scenes.Obj("First", ghost);
                q.duringQuestDialog = Scenes.Obj("During", ghost);
                q.questCompleteDialog = Scenes.Obj("Complete", ghost);
            });
            var p = Scenes.Obj("Bubbles", null, null, 8.5f, -4.5f);
            Scenes.Box(p, 0.8f, 0.8f, true);
            Scenes.Add<itemPickup>(p, i => { i.id = 14; i.vfx = Scenes.Effect("Sparkle"); i.isEventTrigger = true; i.triggerID = 15; i.isQuestItem = true; });
        });
        // The event given to the tracker as questStartedEventID is set before the pickup is
        // touched, so the quest item counts toward the goal of 2.
        gameEventManager.geMan.EventSetter(12);
        Run(0.1f);
        Walk("s", 0.4f);
        Assert.Equal("Misha found Bubble Blower!", Status);
        Assert.True(Event(15));
        Assert.Equal(14, Inv.items[3].ID);
        Assert.Equal("Bubbles\n1 / 2", quest.clonedUI.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

        // The last argument of 2 produces two separate pickups; each adds one when touched, and
        // together they stack to 2 in slot 4.
        gameEventManager.geMan.ItemDropper(11, new Vector3(8.5f, -6.5f, 0), 2);
        Run(0.02f);
        Assert.Equal(2, Object.FindObjectsOfType<itemPickup>().Length);
        Walk("s", 0.4f);
        Assert.Equal((11, 2), (Inv.items[4].ID, Data(4).amount));
        NoErrors();
    }

    [Fact]
    public void ShopGhostTalksThenSellsForCoins()
    {
        NewGame();
        // Without event 6 the stage loads with no shopkeeper, so the stage is loaded a second time
        // after setting it.
        levelManager.levelMan.StageSelector(7);
        Run(2f);
        Assert.Null(GameObject.Find("Shopkeeper"));
        gameEventManager.geMan.EventSetter(6);
        levelManager.levelMan.StageSelector(7);
        Run(2f);
        Assert.NotNull(GameObject.Find("Shopkeeper"));
        playerInfo.pi.player.coins = 72;
        Walk("d", 0.5f);
        Input.Press("z");
        Run(0.1f);
        Assert.True(dialogueManager.dman.dialogueActive);
        Assert.Null(Object.FindObjectOfType<shopUI>());
        CloseDialogue();
        // The shop opens only after the talk ends, and it pauses the game while it is open.
        Run(0.1f);
        var shop = Object.FindObjectOfType<shopUI>();
        Assert.Equal(new[] { 1, 6, 7, 8, 3, -1 }, shop.id);
        Assert.Equal("72", Host.Find("CoinCount").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(gameEventManager.geMan.pauseToggle);

        Assert.Equal("Buy Pie?", Answer("Pie", "Yes"));
        Assert.Equal("Progress Saved", Status);
        Answer("Spiked Collar", "Yes");
        // The two purchases spend all 72 coins, and the counter text updates together with the
        // coin value.
        Assert.Equal((0, "0"), (playerInfo.pi.player.coins, Host.Find("CoinCount").GetComponent<TMPro.TextMeshProUGUI>().text));
        Assert.True(Event(5));
        Assert.Contains(Inv.items, i => i.ID == 6);
        Assert.Contains(Inv.items, i => i.ID == 3);
        Answer("Bandana", "Yes");
        Assert.Equal("You don't have enough money.", Status);
        Assert.DoesNotContain(Inv.items, i => i.ID == 8);

        Host.Click("CloseShop");
        Run(0.02f);
        Assert.False(gameEventManager.geMan.pauseToggle);
        Run(0.5f);
        Input.Press("z");
        Run(0.1f);
        CloseDialogue();
        Run(0.1f);
        // When the shop is reopened its list no longer includes id 3, the collar bought earlier.
        Assert.Equal(new[] { 1, 6, 7, 8, -1 }, Object.FindObjectOfType<shopUI>().id);
        NoErrors();
    }

    [Fact]
    public void ChestsGiveCoinsOrTheirItemAndStayOpen()
    {
        NewGame();
        Engine.Build(() => Scenes.Chest(Scenes.Obj("Rewards"), 2.5f, 0.5f, 0, 12, true));
        Run(0.1f);
        Walk("w", 0.4f);
        Input.Press("z");
        Run(4f);
        // Dropped coins may still be lying on the ground after 4 seconds, so the coins collected
        // and the Coin(Clone) objects still present are added together before the range check.
        int coins = playerInfo.pi.player.coins + System.Array.FindAll(GameObject.FindGameObjectsWithTag("coin"), c => c.name == "Coin(Clone)").Length;
        Assert.InRange(coins, 9, 17);
        Assert.True(Event(12));

        Walk("s", 1f);
        Input.Press("z");
        Run(0.1f);
        Assert.Equal("Misha found Dreamy Meadow Portal!", Status);
        Assert.Equal(5, Inv.items[2].ID);
        Assert.True(Event(10));
        // The save and reload check that the opened chest is still shown in its open animation
        // state in a new run on the same save folder.
        gameEventManager.geMan.Save();
        Restart();
        Host.Click("Load0");
        Run(4f);
        Assert.Equal("chestAnimation", GameObject.Find("Chest").GetComponent<Animator>().CurrentState);
        NoErrors();
    }
}
