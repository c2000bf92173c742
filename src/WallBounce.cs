/*
 * When a Player enters this trigger, pushes it horizontally away from this object's x by Strength
 * and plays its damage animation if it has a PlayerAnimator.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class WallBounce : SerializedMonoBehaviour
{
    public float Strength = 10.0f;
    public float HurtDuration = 0.25f; 

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var player = collision.gameObject.GetComponent<Player>();
        if (player == null) return;
        var direction = collision.gameObject.transform.position.x - transform.position.x;
        // Reduces the offset to +1 or -1. If the x positions are equal it pushes to +1.
        direction = Mathf.Sign(direction);
        // A player left of the wall gets direction -1, so Strength 10 gives Push(-10).
        player.Push(direction * Strength);
        
        var anim = player.GetComponent<PlayerAnimator>();
        if (anim != null)
        {
            anim.Damage(HurtDuration);
        }
    }
}
