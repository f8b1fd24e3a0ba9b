using UnityEngine;

/// <summary>
/// One entry of the item list. A new Item() is the empty item (ID -1) that fills unused inventory
/// slots. Vitality is flat HP on gear and the percent of max HP restored on consumables.
/// </summary>
[System.Serializable]
public class Item
{
    public int ID = -1;
    public string Title;
    public int Value;
    public int Power;
    public int Defense;
    public int Vitality;
    public int Hunger;
    public string Description;
    public bool Stackable;
    public bool Consumable;
    public int Rarity;
    public Sprite Sprite;
}
