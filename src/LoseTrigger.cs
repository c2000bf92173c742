/*
 * Trigger that, when a Player enters, stops its movement and asks the scene's GameMaster, if there
 * is one, to end the run as a loss.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class LoseTrigger : MonoBehaviour
{
   private void OnTriggerEnter2D(Collider2D collision) {
        Player player = collision.gameObject.GetComponent<Player>();
        if (player != null) {
            player.Simulate = false;
            GameMaster gameMaster = FindObjectOfType<GameMaster>();
            if (gameMaster != null) {
                gameMaster.Lose();
            }
        }
    }
}
