/*
 * Asset linking a power-up prefab to its shop listing and a spawn Weight.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "PowerUpData", menuName = "PowerUpData", order = 0)]
public class PowerUpData : SerializedScriptableObject
{
    [Tooltip("UI sprite image")]
    public GameObject Prefab;
    public ShopItemData DataReference;
    public float Weight;
}
