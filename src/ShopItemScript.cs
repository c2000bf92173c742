/*
 * Shows one shop item with three upgrade groups, each made of a slider, a button and button text.
 * Populate finds the Icon, Name, Power, Duration and Rarity children by name and sizes each slider
 * to its offer count. The Show methods draw the offer at a given index in one of four states:
 * locked, affordable, too expensive or maximized. ShopController passes the bought level plus one,
 * so the slider shows the bought level and the button the next price.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

[System.Serializable]
public class ShopItemUIGroup
{
    public string Name;

    public GameObject GameObject;
    
    public Slider Slider;
    public Button Button;
    public TMP_Text ButtonText;
}

public class ShopItemScript : SerializedMonoBehaviour
{
    public ShopItemData Data;

    public Image Image;
    
    public TMP_Text Name;

    public ShopItemUIGroup Power;
    public ShopItemUIGroup Duration;
    public ShopItemUIGroup Rarity;
    
    public bool IsEnabled;
    
    public void Populate(ShopItemData data)
    {
        // GetComponentInChildren takes the first matching component under the group, so its first
        // TMP_Text becomes the button text.
        ShopItemUIGroup _Populate(string name, List<ShopItemOffer> offers)
        {
            var group = new ShopItemUIGroup();
            var go = transform.Find(name).gameObject;
            if (go == null) return group;
            group.GameObject = go;
            group.Name = name;
            group.Button = group.GameObject.GetComponentInChildren<Button>();
            group.ButtonText = group.GameObject.GetComponentInChildren<TMP_Text>();
            group.Slider = group.GameObject.GetComponentInChildren<Slider>();
            group.Slider.minValue = 0;
            // The slider spans the levels, 0 to the offer count minus one. When maximized it is
            // filled to this max.
            group.Slider.maxValue = offers.Count - 1;
            return group;
        }

        Data = data;
        Image = transform.Find("Icon").gameObject.GetComponentInChildren<Image>();
        Image.sprite = data.Sprite;
        Name = transform.Find("Name").gameObject.GetComponentInChildren<TMP_Text>();
        Name.text = data.Name;
        Power = _Populate("Power", Data.Power);
        Duration = _Populate("Duration", Data.Duration);
        Rarity = _Populate("Rarity", Data.Rarity);
        
        
    }

    public void ShowPowerOffer(int offerIndex)
    {
        ShowOffer(Data?.Power, Power, offerIndex);
    }
    
    public void ShowDurationOffer(int offerIndex)
    {
        ShowOffer(Data?.Duration, Duration, offerIndex);
    }
    
    public void ShowRarityOffer(int offerIndex)
    {
        ShowOffer(Data?.Rarity, Rarity, offerIndex);
    }

    private void ShowOffer(List<ShopItemOffer> offers, ShopItemUIGroup group, int offerIndex)
    {
        if (offers == null)
        {
            Debug.LogError("Data is null");
            return;
        } 
        
        // A locked item shows Locked whatever the offer index.
        if (!IsEnabled)
        {
            group.ButtonText.text = "Locked";
            group.Button.interactable = false;
            group.ButtonText.color = Color.gray;
            return;
        }


        // An index at or past the offer count means every level is bought.
        if (offerIndex < offers.Count)
        {
            var offer = offers.GetOrDefault(offerIndex);
            group.ButtonText.text = $"{group.Name} - {offer.Price}  <sprite=0>";
            // Index 2 puts the slider at 1, the level already owned.
            group.Slider.value = offerIndex - 1;
            
            
            // Black text for an affordable price, red for one above the balance.
            if (ShopController.THIS.QoinAmount >= offer.Price)
            {
                group.Button.interactable = true;
                group.ButtonText.color = Color.black;
            }
            else
            {
                group.Button.interactable = false;
                group.ButtonText.color = Color.red;
            }
            
        }
        else
        {
            group.ButtonText.text = $"{group.Name} maximized";
            group.Button.interactable = false;
            group.Slider.value = group.Slider.maxValue;
        }
    }
}
