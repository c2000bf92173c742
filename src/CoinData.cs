/*
 * Asset describing one coin type: its UI sprite, amount, pickup sound and a spawn weight that
 * depends on height.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class CoinDataProbability
{
    public Vector2 Range;
    public float Weight;
}

[CreateAssetMenu(fileName = "CoinData", menuName = "CoinData", order = 0)]
public class CoinData : SerializedScriptableObject
{
    [Tooltip("UI sprite image")]
    public Sprite Sprite;
    public int Amount;
    public List<CoinDataProbability> Probability;
    public AudioClip OnCollectClip;

    /// <summary>
    /// Returns the Weight of the first entry whose Range contains h, both ends inclusive, and
    /// otherwise the last entry's Weight. Example: with ranges [0,100] and [100,200], h = 100
    /// matches the first entry. An empty list throws on the fallback.
    /// </summary>
    public float GetWeight(float h) {
        foreach (CoinDataProbability prob in Probability)
        {
            if (prob.Range.x <= h && h <= prob.Range.y) {
                return prob.Weight;
            }
        }
        return Probability[Probability.Count-1].Weight;
    }
}
