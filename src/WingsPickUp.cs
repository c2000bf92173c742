/*
 * Pickup that grants wings lift using the shop listing's power and duration steps; Player ignores
 * it while a jetpack is active.
 */
using UnityEngine;

public class WingsPickUp : PickUp
{
    public const string target = "Wings";
    protected override void OnPickup(Player player)
    {
        ShopProgress progress = ShopController.THIS.ShopProgressData[target];
        ShopItemData listing = ShopController.THIS.Listing[target];
        player.SetWings(
            listing.Power[progress.Power].Value,
            listing.Duration[progress.Duration].Value);
        base.OnPickup(player);
    }
}
