/*
 * When a ball hits this object, plays a bounce sound, then half a second later destroys the ball,
 * ending the game first if that ball never passed the goal.
 */
using UnityEngine;
using DG.Tweening;

public class BottomScript : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D c)
    {
        if (c.gameObject.tag == "Ball")
        {
            SoundResources.Instance.OnBounceEffect();

            Sequence mySequence = DOTween.Sequence();

            mySequence.AppendInterval(0.5f);
            mySequence.AppendCallback(() =>
            {
                // Unity reports a destroyed collider as null, so a ball removed during the wait is
                // skipped.
                if (c.collider != null)
                {
                    if (!c.transform.GetComponent<BallScript>()._isPassGoal)
                    {
                        GameUIEvent.Instance.OnEndGame();
                    }

                    Destroy(c.gameObject);
                }
            });
        }
    }
}
