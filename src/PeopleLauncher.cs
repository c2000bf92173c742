/*
 * Three-press launch control driven by one input action. The first press swings the arrow back and
 * forth between plus and minus MaxAngle. The second press freezes the angle and pulses the arrow's
 * scale between MinScale and MaxScale. The third press freezes the scale and launches the player.
 * State counts presses and is set back to 0 by GameMaster.ResetPlayer; further presses only
 * increase it. activeTween holds the running tween so the next press can kill it.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.InputSystem;
using DG.Tweening;

public class PeopleLauncher : SerializedMonoBehaviour
{
    public int State;
    public GameObject Arrow;
    public Transform AimTarget;
    public Player player;

    public float MinLaunchStrength;
    public float MaxLaunchStrength;

    public float MinScale;
    public float MaxScale;
    public float ScaleDurationMin;
    public float ScaleDurationMax;
    
    public float MaxAngle;
    public float AngleDurationMin;
    public float AngleDurationMax;

    public float Angle;
    public float LaunchStrength;

    Tween activeTween;

    private void Awake() {
        float midScale = (MaxScale + MinScale)/2;
        Arrow.transform.localScale = new Vector3(midScale, midScale, midScale);
    }

    public void OnLaunch(InputAction.CallbackContext context) {
        if (context.started) {
            switch(State) {
                case 0:
                    // The first swing starts from the arrow's current angle and draws its duration
                    // from half the usual range.
                    activeTween = Arrow.transform.DORotate(new Vector3(0, 0, MaxAngle), Random.Range(AngleDurationMin/2, AngleDurationMax/2)).OnComplete(NextRotation);
                    break;
                case 1:
                    activeTween.Kill(); //Stop rotation
                    activeTween = Arrow.transform.DOScale(MinScale, Random.Range(ScaleDurationMin/2, ScaleDurationMax/2)).OnComplete(NextScale);
                    break;
                case 2:
                    activeTween.Kill();
                    // The direction is the aim target's world position normalised, so it is
                    // measured from the world origin, not from the launcher.
                    Vector2 dir = AimTarget.position;
                    dir.Normalize();
                    // Maps the frozen scale linearly onto launch strength. Example: MinScale 1,
                    // MaxScale 2 and scale 1.5 give 0.5; with strengths 10 to 20 that becomes 15.
                    float scaleFactor = (Arrow.transform.localScale.y - MinScale) / (MaxScale - MinScale);
                    scaleFactor = scaleFactor * (MaxLaunchStrength-MinLaunchStrength) + MinLaunchStrength;
                    player.Launch(dir*scaleFactor);
                    break;
            }

            State++;
        }
    }

    public void LaunchCharacter() {
        
    }

    void NextRotation() {
        Debug.Log("NextRotation");
        // eulerAngles.z lies in 0 to 360, so subtracting 180 and taking the sign chooses the
        // opposite side. An angle of 30 gives -150, sign -1 and target -MaxAngle; an angle of 330
        // gives +150 and target +MaxAngle.
        float angle = Arrow.transform.eulerAngles.z - 180;
        angle /= Mathf.Abs(angle);
        angle *= MaxAngle;
        activeTween = Arrow.transform.DORotate(new Vector3(0, 0, angle), Random.Range(AngleDurationMin, AngleDurationMax));
        activeTween.OnComplete(NextRotation);
    }

    void NextScale() {
        Debug.Log("NextScale");
        // Heads to MinScale when the current scale is above the midpoint and to MaxScale
        // otherwise, so each pulse reverses direction.
        float scaleX = Arrow.transform.localScale.y - (MaxScale+MinScale)/2;
        scaleX = scaleX > 0 ? MinScale : MaxScale;
        activeTween = Arrow.transform.DOScale(scaleX, Random.Range(ScaleDurationMin/2, ScaleDurationMax/2));
        activeTween.OnComplete(NextScale);
    }
}
