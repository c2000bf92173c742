/*
 * Chooses the player's sprite every frame from Player state, in priority order: the damaged sprite
 * while the hurt timer runs, then the super-speed sprite with a tilt, then a falling sprite when
 * moving down, and otherwise a sprite based on speed. It also flips the sprite to follow
 * horizontal movement, with the test reversed while hurt. Damage starts the hurt timer, and
 * ResetValues clears it along with super speed.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Player))]
[RequireComponent(typeof(SpriteRenderer))]
public class PlayerAnimator : SerializedMonoBehaviour
{
    Player player; //Data for animation
    SpriteRenderer spriteRenderer; //animated object

    /// <summary>
    /// Keys are horizontal speed thresholds; the loop in Update chooses among them.
    /// </summary>
    public Dictionary<float, Sprite> SpriteThreshold; //Absolute speed required to animate
    public Sprite SuperSpeedSprite;
    private bool _superSpeedActivated;
    public Sprite IdleSprite; //Neutral, x ~ 0
    public float MaxSuperSpeedAngle;
    public Sprite FallingSprite;
    float hurtTime;
    public Sprite DamagedSprite;

    void Awake()
    {
        player = GetComponent<Player>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // hurtTime keeps falling below zero after the hurt period ends; only its sign is used.
        hurtTime -= Time.deltaTime;
        if (hurtTime > 0) {
            spriteRenderer.sprite = DamagedSprite;
        }
        else if (SuperSpeedActivated)
        {
            //Create a straight line and use player speed percentage to rotate
            spriteRenderer.sprite = SuperSpeedSprite;
            float lean = player.CurrentSpeed.x / player.MaxSpeed.x;
            // Tilts in proportion to horizontal speed. Example: half of MaxSpeed.x with
            // MaxSuperSpeedAngle 30 sets the z angle to -15.
            transform.eulerAngles = new Vector3(0, 0, -lean * MaxSuperSpeedAngle);
        }
        else if (player.CurrentSpeed.y < 0)
        {
            spriteRenderer.sprite = FallingSprite;
        }
        else
        {
            spriteRenderer.sprite = IdleSprite;
            // Every key below the absolute horizontal speed overwrites the sprite, so the last
            // such key in enumeration order wins. With keys 1, 5 and 10 in that order and a speed
            // of 7, the sprite for 5 shows.
            foreach (float key in SpriteThreshold.Keys)
            {
                float speed = Mathf.Abs(player.CurrentSpeed.x);
                if (speed > key)
                {
                    spriteRenderer.sprite = SpriteThreshold[key];
                }
            }
        }

        // Flips when x speed is positive, and while hurt flips when it is negative instead; at
        // zero speed the sprite is never flipped.
        spriteRenderer.flipX = (hurtTime > 0.0f) ? player.CurrentSpeed.x < 0.0f : player.CurrentSpeed.x > 0.0f;
    }

    public bool SuperSpeedActivated {
        get{
            return _superSpeedActivated;
        }
        set{
            // Turning super speed off also straightens the rotation, because Update sets the angle
            // only while super speed is on.
            if (!value) {
                transform.eulerAngles = new Vector3(0, 0, 0);
            }
            _superSpeedActivated = value;
        }
    }

    public void ResetValues() {
        hurtTime = 0;
        SuperSpeedActivated = false;
        spriteRenderer.sprite = IdleSprite;
    }

    internal void Damage(float duration)
    {
        hurtTime = duration;
    }
}
