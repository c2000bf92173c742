/*
 * Shatters the child pieces of this object and can reset them. Start records each child's local
 * position; Restart puts them back with identity rotation and unit scale, so Start must have run
 * first. Break tweens every piece along a jump, shrinks it to zero and spins it, taking the
 * per-piece jump power and offset factor from arrays indexed in child order. Those arrays need at
 * least one entry per child.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class TheSkyBreaker : SerializedMonoBehaviour
{
    public Vector3 GlobalOffset;
    public float[] JumpPowers;
    public float TweenDuration;
    public float[] RandomizationOffsets;

    private List<Vector3> _positions;
    
    public UnityEvent OnSkyBroken;
    public void Start()
    {
        _positions = new List<Vector3>();
        foreach (Transform part in transform)
        {
            _positions.Add(part.localPosition);
        }
    }

    [ContextMenu("Restart")]
    public void Restart()
    {
        var i = 0;
        foreach (Transform part in transform)
        {
            part.localPosition = _positions[i];
            part.localRotation = Quaternion.identity;
            part.localScale = Vector3.one;

            i++;
        }
    }

    [ContextMenu("Break")]
    public void Break()
    {
        var i = 0;
        foreach (Transform part in transform)
        {
            // Only the x of GlobalOffset is scaled per piece; offset (2, 1, 0) with factor -1
            // gives (-2, 1, 0).
            Vector3 translation = Vector3.Scale(GlobalOffset, new Vector3(RandomizationOffsets[i], 1f, 1f));
            // Simple shatter effect with jump, scale and rotate tweens; the first piece's jump tells
            // once that the sky is broken.
            var jump = part.DOLocalJump(part.localPosition + translation, JumpPowers[i], 1, TweenDuration).SetEase(Ease.InOutQuad);
            if (i == 0) jump.OnComplete(() => OnSkyBroken.Invoke());
            part.DOScale(0, TweenDuration).SetEase(Ease.InOutQuad);
            // Random angles on x and y only, with z kept at 0.
            part.DORotate(new Vector3(Random.Range(0f, 380f), Random.Range(0f, 380f), 0f), TweenDuration)
                .SetEase(Ease.InOutQuad);

            i++;
        }
    }
}
