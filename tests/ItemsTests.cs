using Example;
using UnityEngine;
using Xunit;

public class ItemsTests : GameTest
{
    [Fact]
    public void J29_ItemDataComesFromTheDataFileAndUnknownIdsGiveTheEmptyItem()
    {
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
}
