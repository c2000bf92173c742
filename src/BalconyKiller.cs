/*
 * Trigger volume that reacts when a Player enters it. It first fires OnPlayerHit. When IsSkyLimit
 * is set, it then reports a win to the scene's GameMaster and hides the player. Otherwise an
 * active shield absorbs the hit, or, without a shield, the player is knocked downward, loses
 * control and plays the hurt animation.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider2D))]
public class BalconyKiller : SerializedMonoBehaviour
{
    public bool IsSkyLimit;
    public float HurtDuration = 0.25f;
    public UnityEvent OnPlayerHit;

    private void OnTriggerEnter2D(Collider2D other) {
        Player player = other.GetComponent<Player>();
        if (player == null) {
            return;
        }
        OnPlayerHit.Invoke();

        if (IsSkyLimit)
        {
            GameMaster gameMaster = FindObjectOfType<GameMaster>();
            if (gameMaster != null)
            {
                gameMaster.Win();
            }
            player.gameObject.SetActive(false);
            return;
        }

        // ReduceShield returns true whenever a shield point was spent, so a shielded hit stops
        // here with no knockback.
        if (player.ReduceShield()) {
            return;
        }

        player.Speed.y = -10;
        player.CanControl = false;
        PlayerAnimator playerAnimator = player.GetComponent<PlayerAnimator>();
        if (playerAnimator != null) {
            playerAnimator.Damage(HurtDuration);
        }
    }
}
