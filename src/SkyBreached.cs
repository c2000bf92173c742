/*
 * Plays a chained UI animation whenever the object is enabled: B slides to (41, 70), shakes its
 * rotation, then Reached slides to (273, 0) and B settles at (41, 0). Each step starts in the
 * previous tween's OnComplete, so they run one after another.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class SkyBreached : SerializedMonoBehaviour
{
    public RectTransform B;
    public RectTransform Reached;
    
    public float BComingTweenDuration;
    public float BRotationTweenDuration;
    public float ReachedMoveTweenDuration;
    public float BSittingTweenDuration;


    public void OnEnable()
    {
        TweenBreachStart();
    }
    
    [ContextMenu("TweenBreachStart")]
    public void TweenBreachStart()
    {
        B.DOAnchorPos(new Vector2(41f, 70f), BComingTweenDuration).SetEase(Ease.InOutQuad).OnComplete(BRotate);
    }

    void BRotate()
    {
        // Shake strength 90 degrees, vibrato 10, randomness 90.
        B.DOShakeRotation(BRotationTweenDuration, 90f, 10, 90f).
            OnComplete(MoveReached);
    }

    void MoveReached()
    {
        Reached.DOAnchorPos(new Vector2(273f, 0f), ReachedMoveTweenDuration).SetEase(Ease.InOutQuad).OnComplete(BSitting);
    }

    void BSitting()
    {
        B.DOAnchorPos(new Vector2(41f, 0f), BSittingTweenDuration).SetEase(Ease.InOutQuad);
    }
    

}
