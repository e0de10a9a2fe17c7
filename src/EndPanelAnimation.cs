/*
 * Bobs the panel's second child 30 units up and back down, each leg taking 1.5 s, looping without
 * end.
 */
using DG.Tweening;
using UnityEngine;

public class EndPanelAnimation : MonoBehaviour
{
    void Start()
    {
        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(transform.GetChild(1).DOLocalMoveY(30f, 1.5f).SetRelative().SetEase(Ease.Linear));
        mySequence.Append(transform.GetChild(1).DOLocalMoveY(-30f, 1.5f).SetRelative().SetEase(Ease.Linear));
        mySequence.SetLoops(-1);
    }
}
