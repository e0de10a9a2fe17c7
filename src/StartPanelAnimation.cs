/*
 * Bobs this object's second child up 50 units and back down, 2 seconds each way; -1 loops it
 * without end.
 */
using DG.Tweening;
using UnityEngine;

public class StartPanelAnimation : MonoBehaviour
{
    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(transform.GetChild(1).DOLocalMoveY(50, 2).SetEase(Ease.Linear).SetRelative());
        mySequence.Append(transform.GetChild(1).DOLocalMoveY(-50, 2).SetEase(Ease.Linear).SetRelative());
        mySequence.SetLoops(-1);
    }

    void Update()
    {
        
    }
}
