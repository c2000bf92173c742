/*
 * Keeps the coin balance, best height and per-item upgrade levels, and builds one ShopItemScript
 * entry per listing item in Awake. Each entry's three buttons call an Increse method, which checks
 * that a next level exists and is affordable, takes the price, raises the level and refreshes that
 * offer, then call UpdateListing. UpdateListing unlocks items by height and sets their Open flag,
 * which MapGenerator reads on reset. ShopProgressData must already hold every listing name, which
 * the PopulateStatic context menu fills in. Other classes reach the single instance through THIS.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

/// <summary>
/// Bought levels per item; each level indexes that item's offer lists, starting at 0.
/// </summary>
public class ShopProgress
{
    public bool Open;
    public int Power;
    public int Duration;
    public int Rarity;
}

public class ShopController : SerializedMonoBehaviour
{
    public GameObject UpgradeShopItemPrefab;
    
    public TMP_Text QoinAmountText;

    public List<ShopItemData> ListingSource;
    
    public Dictionary<string, ShopItemData> Listing;

    public Dictionary<string, ShopItemScript> ListingScripts;
    
    public int HeightReached;

    public int QoinAmount;

    public Dictionary<string, ShopProgress> ShopProgressData;

    public Dictionary<string, int> InstaAmounts;

    private static ShopController _THIS;
    /// <summary>
    /// FindObjectsOfTypeAll also finds inactive objects; indexing [0] throws when there is no
    /// instance at all.
    /// </summary>
    public static ShopController THIS
    {
        get
        {
            if (_THIS != null) return _THIS;
            _THIS = Resources.FindObjectsOfTypeAll(typeof(ShopController)) [0] as ShopController;
            if (_THIS == null)
            {
                Debug.LogError("SHIT");
            }
            return _THIS;
        }
    }
    
    private void Awake()
    {
        // Caches this instance for THIS before anything else uses it.
        _ = THIS;
        ListingScripts = new Dictionary<string, ShopItemScript>();
        Listing = new Dictionary<string, ShopItemData>();

        UpdateQuoinCountText();
        
        foreach (var data in ListingSource)
        {
            // Item names are the keys in all dictionaries; a duplicate name throws here.
            Listing.Add(data.Name, data);
            
            var go = Instantiate(UpgradeShopItemPrefab);
            go.transform.SetParent(transform);
            var script = go.GetComponent<ShopItemScript>();
            script.Populate(data);

            var shopProgress = ShopProgressData[data.Name];
            
            // Offers shown are always one level past the bought level.
            script.ShowPowerOffer(shopProgress.Power + 1);
            script.ShowDurationOffer(shopProgress.Duration + 1);
            script.ShowRarityOffer(shopProgress.Rarity + 1);


            // script is declared inside the loop, so each listener acts on its own item.
            script.Power.Button.onClick.AddListener(() =>
            {
                IncresePower(script.Data);
                UpdateListing();
            });
            
            script.Duration.Button.onClick.AddListener(() =>
            {
                IncreseDuration(script.Data);
                UpdateListing();
            });
            
            script.Rarity.Button.onClick.AddListener(() =>
            {
                IncreseRarity(script.Data);
                UpdateListing();
            });
            
            ListingScripts.Add(data.Name, script);
            
            
            // Runs inside the loop, so the parent is hidden only when ListingSource has at least
            // one item.
            transform.parent.gameObject.SetActive(false);
        }
    }

    [ContextMenu("PopulateStatic")]
    private void PopulateStatic()
    {
        // Adds zero-level entries for names that lack them and keeps existing progress.
        if (ShopProgressData == null)
        {
            ShopProgressData = new Dictionary<string, ShopProgress>();
        }

        if (InstaAmounts == null)
        {
            InstaAmounts = new Dictionary<string, int>();
        }
        
        foreach (var data in ListingSource)
        {
            if (!ShopProgressData.ContainsKey(data.Name))
            {
                ShopProgressData.Add(data.Name, new ShopProgress()
                {
                    Duration = 0,
                    Open = false,
                    Power = 0,
                    Rarity = 0,
                });
            }

            if (!InstaAmounts.ContainsKey(data.Name))
            {
                InstaAmounts.Add(data.Name, 0);
            }
        }
    }

    public void IncresePower(ShopItemData data)
    {
        var level = ShopProgressData[data.Name].Power;
        // Levels run from 0 to Count - 1; with 3 offers at level 2, 3 >= 3 rejects the purchase.
        if (level + 1 >= data.Power.Count)
        {
            Debug.LogError("Progressing is not possible");
            return;
        }

        var offer = data.Power[level + 1];

        // A price equal to the balance is allowed.
        if (offer.Price > QoinAmount)
        {
            Debug.LogError("Progressing is not possible");
            return;
        }

        QoinAmount -= offer.Price;
        UpdateQuoinCountText();
        
        ShopProgressData[data.Name].Power += 1;

        var script = ListingScripts[data.Name];
        
        script.ShowPowerOffer(ShopProgressData[data.Name].Power + 1);
    }

    /// <summary>
    /// Same steps as IncresePower, for the Duration offers.
    /// </summary>
    public void IncreseDuration(ShopItemData data)
    {
        var level = ShopProgressData[data.Name].Duration;
        if (level + 1 >= data.Duration.Count)
        {
            Debug.LogError("Progressing is not possible");
            return;
        }

        var offer = data.Duration[level + 1];
        if (offer.Price > QoinAmount)
        {
            Debug.LogError("Progressing is not possible");
            return;
        }

        QoinAmount -= offer.Price;
        UpdateQuoinCountText();

        ShopProgressData[data.Name].Duration += 1;

        var script = ListingScripts[data.Name];
        
        script.ShowDurationOffer(ShopProgressData[data.Name].Duration + 1);
    }
    
    /// <summary>
    /// Same steps as IncresePower, for the Rarity offers; the level bought here sets power-up spawn
    /// chance in MapGenerator.
    /// </summary>
    public void IncreseRarity(ShopItemData data)
    {
        var level = ShopProgressData[data.Name].Rarity;
        if (level + 1 >= data.Rarity.Count)
        {
            Debug.LogError("Progressing is not possible");
            return;
        }

        var offer = data.Rarity[level + 1];
        
        if (offer.Price > QoinAmount)
        {
            Debug.LogError("Progressing is not possible");
            return;
        }

        QoinAmount -= offer.Price;
        UpdateQuoinCountText();

        ShopProgressData[data.Name].Rarity += 1;

        var script = ListingScripts[data.Name];
        
        script.ShowRarityOffer(ShopProgressData[data.Name].Rarity + 1);
    }

    public void UpdateQuoinCountText()
    {
        // <sprite=0> is a TextMeshPro tag that draws the first sprite of the active sprite asset.
        QoinAmountText.text = $"{QoinAmount}  <sprite=0>";
    }

    public void UpdateListing()
    {
        foreach (var script in ListingScripts)
        {
            // An item unlocks once UnlockHeight is at or below HeightReached.
            script.Value.IsEnabled = Listing[script.Key].UnlockHeight <= HeightReached;

            ShopProgressData[script.Key].Open = Listing[script.Key].UnlockHeight <= HeightReached;
            
            var shopProgress = ShopProgressData[script.Key];
            
            // Offers are redrawn after IsEnabled is set, so locked items show as locked.
            script.Value.ShowPowerOffer(shopProgress.Power + 1);
            script.Value.ShowDurationOffer(shopProgress.Duration + 1);
            script.Value.ShowRarityOffer(shopProgress.Rarity + 1);
            

        }
    }
}
