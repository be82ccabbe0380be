/*
 * Builds one sequence on the target: it rises while rotating, then squashes, with a relative X
 * move inserted at time 0; the whole sequence loops as a yoyo.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// DOTweenによるシーケンスTweenの実行
/// </summary>
public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence seq = DOTween.Sequence();

        seq.Append(target.DOMoveY(2, 1)); // 上へ移動
        seq.Join(target.DORotate(new Vector3(0, 135f, 0), 1)); // 回転
        seq.Append(target.DOScaleY(0.2f, 1)); // 潰す
        // seq.Duration() is 2 here, from the two appended 1-second steps, so the X move spans the
        // whole sequence.
        seq.Insert(0, target.DOMoveX(4, seq.Duration()).SetRelative()); // 移動

        seq.SetLoops(4, LoopType.Yoyo); // ４回ループして
    }
}
