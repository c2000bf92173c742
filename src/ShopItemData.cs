/*
 * Shop listing for an upgradeable item. It holds three step lists, Power, Duration and Rarity, in
 * which each entry gives the price to reach that step and the value at it. It also holds a name, a
 * sprite and an unlock height. Pickups index Power and Duration by the player's purchased step.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShopItemOffer
{
    [Tooltip("Price to progress to this step")]
    public int Price;
    [Tooltip("Value at this step")]
    public float Value;

    public ShopItemOffer(int price, float value) {
        Price = price;
        Value = value;
    }
}

[CreateAssetMenu(fileName = "ShopItemData", menuName = "ShopItemData", order = 0)]
public class ShopItemData : ScriptableObject
{
    //Main UI attributes
    [Tooltip("UI name")]
    public string Name;
    [Tooltip("UI sprite image")]
    public Sprite Sprite;

    public List<ShopItemOffer> Power;
    public List<ShopItemOffer> Duration;
    public List<ShopItemOffer> Rarity;

    public int UnlockHeight;

    /// <summary>
    /// Rebuilds Rarity from scratch: a free base step worth 0.05, then one step per stage priced at
    /// 250 times its index and worth 0.1 times its index. Example: stages 2 gives (0, 0.05), (250,
    /// 0.1), (500, 0.2).
    /// </summary>
    public void GenerateRarity(int stages) {
        Rarity = new List<ShopItemOffer>();
        Rarity.Add(new ShopItemOffer(0, 0.05f));
        for (int i = 1; i <= stages; i++)
        {
            Rarity.Add(new ShopItemOffer(250 * i, 0.1f * i));
        }
    }

    /// <summary>
    /// Same pattern for Duration with a free base worth 1. Example: stages 3 gives values 1, 1, 2,
    /// 3 at prices 0, 250, 500, 750.
    /// </summary>
    public void GenerateDuration(int stages) {
        Duration = new List<ShopItemOffer>();
        Duration.Add(new ShopItemOffer(0, 1));
        for (int i = 1; i <= stages; i++)
        {
            Duration.Add(new ShopItemOffer(250 * i, i));
        }
    }
}
