/*
 * Coin that adds its NominalValue to the shop's coin total, scaled while the player's multiplier
 * is active. While the player's magnet is active and the coin is within range, the coin also moves
 * toward the player until touched.
 */
using UnityEngine;

public class CoinPickup : PickUp
{
    public int NominalValue;
    bool _magnetPickedUp;
    private Player _player;
    public const string target = "Multiplier";

    private void Start() {
        _player = FindObjectOfType<Player>();
    }

    protected override void OnPickup(Player player)
    {
        if (player.MultiplierActive)
        {
            ShopProgress progress = ShopController.THIS.ShopProgressData[target];
            float multiplier = ShopController.THIS.Listing[target].Power[progress.Power].Value;
            // The cast binds before the multiplication, so a multiplier of 1.5 on a value of 10
            // adds 10, not 15.
            ShopController.THIS.QoinAmount += (int)multiplier * NominalValue;
        } else {
            ShopController.THIS.QoinAmount += NominalValue;
        }

        ShopController.THIS.UpdateQuoinCountText();
        base.OnPickup(player);
    }

    private void Update() {
        if (_player.MagnetActive && !_magnetPickedUp) {
            // Once the coin is closer than MagnetStrength it latches on, and it keeps homing even
            // after the magnet runs out.
            if (_player.MagnetStrength > Vector2.Distance(_player.transform.position, transform.position)) {
                _magnetPickedUp = true;
            }
        }
        if (_magnetPickedUp){
            // Moves a fixed 0.5 units per frame toward the player, regardless of frame time.
            transform.position += (_player.transform.position - transform.position).normalized * _speed;
        }
    }
    float _speed = 0.5f;
}
