/*
 * Moves the player by changing its transform directly. Each frame, Update first counts down the
 * power-up timers. Then, while Simulate is set, it adds input acceleration (only when CanControl
 * is set) and either jetpack lift, wings lift or gravity to Speed, clamps the horizontal part, and
 * moves by Speed. CurrentSpeed is a clamped copy that other scripts read. Launch turns simulation
 * and control on, and ResetValues restores everything for a new run. Each power-up has a flag, a
 * timer and an optional visual that is shown when it starts and hidden when the timer runs out.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Rigidbody2D))]
public class Player : SerializedMonoBehaviour
{
    //Movement
    public Vector2 InitialSpeed;
    /// <summary>
    /// Velocity actually applied to the position; Update clamps only its x part.
    /// </summary>
    public Vector2 Speed;

    public Vector2 MaxSpeed;
    public Vector2 Acceleration;

    /// <summary>
    /// Clamped copy of Speed read by PlayerAnimator; it never feeds back into movement.
    /// </summary>
    public Vector2 CurrentSpeed;
    public Vector2 CurrentAcceleration;
    
    /// <summary>
    /// Downward acceleration, applied only when neither the jetpack nor the wings timer is running.
    /// </summary>
    public float Gravity;

    public bool CanControl;
    public bool Simulate;

    //Power-ups
    //EXTRA LIFE
    public bool ShieldActive;
    public SpriteRenderer ShieldSprite;
    /// <summary>
    /// Seconds left; the shield also ends early when ReduceShield uses up ShieldHealth.
    /// </summary>
    float ShieldTimer;
    float ShieldHealth;

    //WINGS
    public bool WingsActive;
    public SpriteRenderer WingsSprite;
    float WingsTimer;
    float WingsStrength;

    //JETPACK
    //Wings upgrade to Jetpack, canceling the wings timer in the process
    public bool JetpackActive;
    public SpriteRenderer JetpackSprite;
    float JetpackTimer;
    float JetpackStrength;

    public bool MagnetActive;
    /// <summary>
    /// Radius within which CoinPickup starts pulling coins toward the player.
    /// </summary>
    public float MagnetStrength;
    public SpriteRenderer MagnetSprite;
    float MagnetTimer;

    //DOUBLE
    public bool MultiplierActive;
    public GameObject MultiplierVisual;
    float MultiplierTimer;

    private void Update()
    {
        UpdateTimers();

        if (Simulate)
        {
            if (CanControl) {
                Speed += CurrentAcceleration * Time.deltaTime;
            }

            // This branch reads the timers rather than the Active flags. Lift replaces gravity
            // instead of adding to it, and the jetpack takes precedence when both are running.
            if (JetpackTimer > 0) {
                Speed += Vector2.up * Time.deltaTime * JetpackStrength;
            } else if (WingsTimer > 0) {
                Speed += Vector2.up * Time.deltaTime * WingsStrength;
            } else {
                Speed += Vector2.down * Time.deltaTime * Gravity;
            }

            Speed.x = Mathf.Clamp(Speed.x, -MaxSpeed.x, MaxSpeed.x);
            CurrentSpeed.x = Speed.x;
            // The upward cap is raised by the active lift strength. Example: MaxSpeed.y 10 with
            // jetpack strength 5 allows CurrentSpeed.y up to 15.
            CurrentSpeed.y = Mathf.Clamp(Speed.y, -MaxSpeed.y, MaxSpeed.y + (JetpackActive? JetpackStrength : WingsActive ? WingsStrength : 0));

            // Moves by Speed itself, so the vertical clamp above changes only the reported
            // CurrentSpeed.
            transform.position += (Vector3)Speed * Time.deltaTime;
        }
    }

    /// <summary>
    /// Each timer counts down only while its flag is set. Once a timer drops below zero, its flag
    /// and visual are switched off.
    /// </summary>
    void UpdateTimers() {
        if (WingsActive) {
            WingsTimer -= Time.deltaTime;
            if (WingsTimer < 0) {
                WingsActive = false;
                if (WingsSprite != null) {
                    WingsSprite.enabled = false;
                }
            }
        }

        if (ShieldActive) {
            ShieldTimer -= Time.deltaTime;
            if (ShieldTimer < 0) {
                ShieldActive = false;
                if (ShieldSprite != null) {
                    ShieldSprite.enabled = false;
                }
            }
        }

        if (JetpackActive) {
            JetpackTimer -= Time.deltaTime;
            if (JetpackTimer < 0) {
                JetpackActive = false;
                if (JetpackSprite != null) {
                    JetpackSprite.enabled = false;
                }
            }
        }

        if (MultiplierActive) {
            MultiplierTimer -= Time.deltaTime;
            if (MultiplierTimer < 0) {
                MultiplierActive = false;
                if (MultiplierVisual != null) {
                    MultiplierVisual.SetActive(false);
                }
            }
        }

        if (MagnetActive) {
            MagnetTimer -= Time.deltaTime;
            if (MagnetTimer < 0) {
                MagnetActive = false;
                if (MagnetSprite != null) {
                    MagnetSprite.enabled = false;
                }
            }
        }
    }

    public void OnMovement(InputAction.CallbackContext context) {
        Vector2 axis = context.ReadValue<Vector2>();
        // Horizontal input acceleration is increased by the lift strength while the jetpack or
        // wings are active. The value is computed when the input event arrives, so a power-up that
        // starts or ends later only takes effect at the next input change.
        CurrentAcceleration.x = axis.x * (Acceleration.x + (JetpackActive? JetpackStrength : WingsActive ? WingsStrength : 0));
        CurrentAcceleration.y = axis.y * Acceleration.y;
    }

    public void OnTestLaunch(InputAction.CallbackContext context) {
        if (context.started) {
            Launch();
        }
    }

    /// <summary>
    /// Reactivates the object first because a sky-limit win hides it. Jetpack and wings timers are
    /// zeroed because Update reads them directly; the other power-ups are switched off only through
    /// their flags.
    /// </summary>
    public void ResetValues(Vector3 startingPlayerPosition) {
        gameObject.SetActive(true);
        transform.position = startingPlayerPosition;
        Speed = Vector2.zero;
        CurrentAcceleration = Vector2.zero;
        CurrentSpeed = Vector2.zero;
        CanControl = false;
        Simulate = false;

        JetpackActive = false;
        JetpackTimer = 0;
        if (JetpackSprite != null) {
            JetpackSprite.enabled = false;
        }
        MagnetActive = false;
        if (MagnetSprite != null) {
            MagnetSprite.enabled = false;
        }
        MultiplierActive = false;
        if (MultiplierVisual != null) {
            MultiplierVisual.SetActive(false);
        }
        ShieldActive = false;
        if (ShieldSprite != null) {
            ShieldSprite.enabled = false;
        }
        WingsActive = false;
        WingsTimer = 0;
        if (WingsSprite != null) {
            WingsSprite.enabled = false;
        }
    }

    /// <summary>
    /// Overwrites horizontal velocity and zeroes horizontal input acceleration until the next
    /// movement event.
    /// </summary>
    public void Push(float strength) {
        CurrentAcceleration.x = 0;
        Speed.x = strength;
        CurrentSpeed.x = strength;
    }

    public void Launch() {
        CanControl = true;
        Simulate = true;
        Speed = InitialSpeed;
    }

    //Launch with a specific vector, set by an external source, such as the Aim point
    public void Launch(Vector2 initialSpeed) {
        InitialSpeed = initialSpeed;
        Launch();
    }

    public void SetShield(float strength, float duration) {
        ShieldActive = true;
        ShieldHealth = strength;
        ShieldTimer = duration;
        if (ShieldSprite != null) {
            ShieldSprite.enabled = true;
        }
    }

    /// <summary>
    /// Returns false when no shield is active. Otherwise it spends one point of ShieldHealth and
    /// returns true, even when that was the last point. Example: strength 2 absorbs two hits, and
    /// the second hit also turns the shield off.
    /// </summary>
    public bool ReduceShield() {
        if (!ShieldActive) {
            return false;
        }

        ShieldHealth--;
        if (ShieldHealth <= 0) {
            ShieldActive = false;
            if (ShieldSprite != null) {
                ShieldSprite.enabled = false;
            }
        }

        return true;
    }

    public void SetWings(float strength, float duration) {
        if (JetpackActive) {
            //Already have jetpack, no reason to upgrade
            return;
        }

        WingsActive = true;
        WingsStrength = strength;
        WingsTimer = duration;
        if (WingsSprite != null) {
            WingsSprite.enabled = true;
        }
    }

    public void SetJetpack(float strength, float duration) {
        WingsTimer = 0;
        WingsActive = false;
        if (WingsSprite != null) {
            WingsSprite.enabled = false;
        }

        JetpackActive = true;
        JetpackStrength = strength;
        JetpackTimer = duration;
        if (JetpackSprite != null) {
            JetpackSprite.enabled = true;
        }
    }

    [ContextMenu("SetMagnetFromEditor")]
    void SetMagnetFromEditor() {
        SetMagnet(2, 600);
    }

    public void SetMagnet(float strength, float duration) {
        MagnetStrength = strength;
        MagnetActive = true;
        MagnetTimer = duration;
        if (MagnetSprite != null) {
            MagnetSprite.enabled = true;
        }
    }

    /// <summary>
    /// Only the duration is kept here; CoinPickup reads the multiplier value itself from the shop
    /// listing.
    /// </summary>
    public void SetMultiplier(float strength, float duration) {
        MultiplierActive = true;
        MultiplierTimer = duration;
        if (MultiplierVisual != null) {
            MultiplierVisual.SetActive(true);
        }
    }
}
