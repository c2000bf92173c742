/*
 * Each frame shows the tracked transform's y position, truncated toward zero, as whole meters.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class HeightHUD : SerializedMonoBehaviour
{
    public Transform Player;
    public TextMeshProUGUI Text;

    public void Update()
    {
        Text.text = string.Format("{0} m", (int)Player.position.y);
    }
}
