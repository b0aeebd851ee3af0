/*
 * Builds one sequence: rise while rotating, then squash Y, with a relative X move inserted at time
 * zero.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{

    public Transform target;
    // Use this for initialization

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        // Duration() is read after both Appends, so the X move spans 2 seconds. The whole sequence
        // plays 4 times, alternating direction.
        mySequence.Append(target.DOMoveY(2, 1))
            .Join(target.DORotate(new Vector3(0, 135f, 0), 1f, RotateMode.Fast))
            .Append(target.DOScaleY(0.2f, 1))
            .Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative())
            .SetLoops(4, LoopType.Yoyo);
    }
}
