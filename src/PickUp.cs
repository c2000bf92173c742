/*
 * Base for collectibles. When a Player enters the trigger, the overridable OnPickup runs, and the
 * base version destroys the pickup object; subclasses apply their effect and then call base.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PickUp : SerializedMonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.gameObject.GetComponent<Player>();
        if (player != null)
        {
            OnPickup(player);
        }
    }

    protected virtual void OnPickup(Player player)
    {
        Debug.Log("General pickup");
        Destroy(gameObject);
    }
}
