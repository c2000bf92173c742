/*
 * Asset pairing a sprite with an integer SpawnRange for a front-layer object.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "FrontObjectsData", menuName = "FrontObjectsData", order = 0)]
public class FrontObjectsData : SerializedScriptableObject
{
    [Tooltip("UI sprite image")]
    public Sprite Sprite;
    public Vector2Int SpawnRange;
}
