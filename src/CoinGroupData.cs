/*
 * Asset holding a Size and a boolean grid Pattern for a group of coins.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "CoinGroupData", menuName = "CoinGroupData", order = 0)]
public class CoinGroupData : SerializedScriptableObject
{
    public Vector2Int Size;
    public bool[,] Pattern;

    /// <summary>
    /// Builds a grid of the new Size and copies over the overlapping part of the old Pattern.
    /// Shrinking drops cells and growing adds false cells. Pattern must already exist.
    /// </summary>
    void RegenerateSize() {
        bool[,] newPattern = new bool[Size.x, Size.y];
        for (int x = 0; x < Mathf.Min(Pattern.GetLength(0), Size.x); x++)
        {
            for (int y = 0; y < Mathf.Min(Pattern.GetLength(1), Size.y); y++)
            {
                newPattern[x,y] = Pattern[x,y];
            }
        }
        Pattern = newPattern;
    }
}
