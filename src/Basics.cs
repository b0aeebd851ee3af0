/*
 * Starts two endless yoyo tweens that each shift a cube by (-2,2,0) from its start: cubeA through
 * DOMove, cubeB through the generic DOTween.To getter/setter form.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        cubeA.DOMove(new Vector3(-2, 2, 0), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);

        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
