/*
 * From Start, sends two cubes into endless back-and-forth motion using two equivalent DOTween
 * styles.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// DOTweenによる基本的な２つのTween
/// </summary>
public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    private void Start()
    {
        DOTween.Init(recycleAllByDefault: false, useSafeMode: true, logBehaviour: LogBehaviour.ErrorsOnly);

        // SetRelative makes (-2, 2, 0) an offset from the starting position; a loop count of -1
        // repeats forever and Yoyo reverses every other cycle.
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
