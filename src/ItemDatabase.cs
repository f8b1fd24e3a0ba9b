using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Item list read from StreamingAssets/Items.json. It sits on the Inventory object and loads in
/// Awake, so every Start can already fetch items.
/// </summary>
public class ItemDatabase : MonoBehaviour
{
    private List<Item> database = new List<Item>();

    void Awake()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "Items.json");
        database = JsonUtility.FromJson<ItemList>(File.ReadAllText(path)).items;
        // The art is not part of the data: each item gets a blank sprite named after it.
        foreach (Item item in database)
        {
            item.Sprite = new Sprite(item.Title);
        }
        Debug.Log("ItemDatabase: loaded " + database.Count + " items.");
    }

    /// <summary>
    /// An unknown ID gives a new empty Item (ID -1, no title).
    /// </summary>
    public Item FetchItemByID(int id)
    {
        for (int i = 0; i < database.Count; i++)
        {
            if (database[i].ID == id)
            {
                return database[i];
            }
        }
        return new Item();
    }

    [System.Serializable]
    class ItemList
    {
        public List<Item> items;
    }
}
