/*
 * Repositions the goal after a scored throw, can start a looping slide, places an optional bonus
 * coin on a predicted arc and refreshes the wind arrows. A ball leaving the trigger after passing
 * both posts is judged 0.3 seconds later. The shot counts when Static._isSuccess is set and the
 * top post was touched before the bottom one. The goal then shrinks, jumps to a random spot and
 * regrows. Only after it regrows does MoveBoard build a slide and store it in _seq, which the next
 * reposition kills. The post timestamps and clean flags are reset after every such exit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GoalPostScript : MonoBehaviour
{
    public PostTopScript _topPost;
    public PostBottomScript _bottomPost;
    public PostSideScript _leftPost;
    public PostSideScript _rightPost;
    public GameObject _coin;
    public GameObject _doubleLine;

    /// <summary>
    /// Holds the looping slide built by MoveBoard, so a later reposition can stop it.
    /// </summary>
    private Sequence _seq;

    void Awake()
    {
       
    }

    void Start()
    {
        // An empty sequence exists before any slide, so the Kill in OnSetPos has an object to act
        // on.
        _seq = DOTween.Sequence();

        OnSetPos();
    }

    public void OnSetPos()
    {
        // Integer Random.Range excludes the maximum, so x is 50..199 and y is -100..334. After
        // dividing by 100, the goal lands within x 0.5..1.99 and y -1..3.34, inside the bounds
        // MoveBoard slides between.
        float x = UnityEngine.Random.Range(50, 200);
        float y = UnityEngine.Random.Range(-100, 335);

        _doubleLine.SetActive(false);
        // The delays order the three tweens. The goal shrinks to zero over 0.15 s, jumps at 0.15 s
        // while invisible, then grows back to 0.33 by 0.07 between 0.2 s and 0.35 s.
        transform.DOScale(new Vector3(0, 0, 1), 0.15f);
        transform.DOMove(new Vector3(x / 100, y / 100, 0), 0).SetDelay(0.15f);
        transform.DOScale(new Vector3(0.33f, 0.07f, 1), 0.15f).SetDelay(0.2f).OnComplete(() => {
            _doubleLine.SetActive(true);
        });

        _seq.Kill(true);
    }

    void OnTriggerExit2D(Collider2D c)
    {
        // Both pass flags must be set. Every collider tagged "Ball" is expected to carry a
        // BallScript.
        if (c.gameObject.tag == "Ball" && c.GetComponent<BallScript>()._isPassedTop && c.GetComponent<BallScript>()._isPassedBottom)
        {
            var seq = DOTween.Sequence();

            // The success check runs 0.3 seconds after the exit, so it reads Static._isSuccess as
            // it stands at that moment.
            seq.AppendInterval(0.3f);
            seq.AppendCallback(() =>
            {
                // Top before bottom means the ball crossed from above. Both times are reset below
                // to a far-future date, so a post not touched since the reset compares as the
                // latest.
                if (Static._isSuccess && _topPost.time < _bottomPost.time)
                {
                    float x = UnityEngine.Random.Range(50, 200);
                    float y = UnityEngine.Random.Range(-100, 335);

                    // A running slide stops first, so it cannot move the goal off its new spot.
                    _seq.Kill();
                    transform.DOScale(new Vector3(0, 0, 1), 0.15f);
                    _doubleLine.SetActive(false);
                    transform.DOMove(new Vector3(x / 100, y / 100, 0), 0).SetDelay(0.15f);
                    transform.DOScale(new Vector3(0.33f, 0.07f, 1), 0.15f).SetDelay(0.2f).OnComplete(() => {
                        // The success flag is cleared and MoveBoard runs only once the regrow
                        // finishes, so any slide starts from the new position.
                        Static._isSuccess = false;
                        _doubleLine.SetActive(true);
                        MoveBoard();
                    });

                    _coin.SetActive(false);
                    // Range(1, 100) yields 1..99, so values 1..29 show the coin: 29 chances in 99.
                    if(UnityEngine.Random.Range(1, 100) < 30)
                    {
                        _coin.SetActive(true);                       
                        SetCoinPos(new Vector3(x / 100, y / 100));
                    }

                    // Negative wind shows the arrows at scale (1,1) and positive wind mirrors them
                    // with x scale -1. All three are dimmed to alpha 0.2, then the first |wind|
                    // are brightened to 0.8. For example, wind -2 lights arrows 0 and 1 and leaves
                    // arrow 2 dim. Since only three arrows are indexed, wind must stay within
                    // -3..3.
                    if (Static._wind < 0)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            GameUIObject.Instance._windArrow[i].gameObject.SetActive(true);
                            GameUIObject.Instance._windArrow[i].transform.localScale = new Vector3(1, 1);
                            GameUIObject.Instance._windArrow[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
                        }
                        for (int i = 0; i < Mathf.Abs(Static._wind); i++)
                        {
                            GameUIObject.Instance._windArrow[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.8f);
                        }
                    }
                    else if (Static._wind > 0)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            GameUIObject.Instance._windArrow[i].gameObject.SetActive(true);
                            GameUIObject.Instance._windArrow[i].transform.localScale = new Vector3(-1, 1);
                            GameUIObject.Instance._windArrow[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
                        }
                        for (int i = 0; i < Mathf.Abs(Static._wind); i++)
                        {
                            GameUIObject.Instance._windArrow[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.8f);
                        }
                    }
                    else
                    {
                        // With zero wind, all three arrows are hidden.
                        for (int i = 0; i < 3; i++)
                        {
                            GameUIObject.Instance._windArrow[i].gameObject.SetActive(false);
                        }
                    }
                }
                // These resets run whether or not the shot counted, so the next ball is judged
                // from fresh post state.
                _leftPost._isClean = true;
                _rightPost._isClean = true;
                _topPost.time = new DateTime(5000,12,31);
                _bottomPost.time = new DateTime(5000, 12, 31);
            });
        }
    }

    /// <summary>
    /// Kill(false) stops the old slide without completing it, so the goal stays where it is. A
    /// throw count that is a multiple of 25 (with score above 0) gets a vertical loop between y -1
    /// and 3.35. Otherwise a multiple of 10 gets a horizontal loop between x 0.5 and 2. For
    /// example, throw 20 slides horizontally, while throws 25 and 50 slide vertically. Any other
    /// throw stores an empty sequence.
    /// </summary>
    void MoveBoard()
    {
        _seq.Kill(false);
        _seq = null;

        var seq = DOTween.Sequence();

        bool _movDontX = false;

        if (Static._score > 0 && (Static._throwCount % 25) == 0)
        {
            // The span from -1 to 3.35 is 4.35 units, and 6 / 4.35 ≈ 1.3793 s per unit. The legs
            // to and from the ends therefore move at the same speed as the fixed 6-second full
            // sweep. From y = 1 going up, the legs take about 3.24 s, then 6 s, then 2.76 s.
            float duration = 1.3793104f;
            float tempEndY = 3.35f;
            float tempStartY = transform.position.y;
            float tempDistY1 = tempEndY - transform.position.y;

            if (UnityEngine.Random.Range(1, 100) > 50)
            {
                // tempDistY1 is positive here because OnSetPos places y at most 3.34.
                seq.Append(transform.DOMoveY(tempEndY, tempDistY1 * duration).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveY(-1, 6f).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveY(tempStartY, (Mathf.Abs(tempStartY - -1)) * duration).SetEase(Ease.Linear));
                // An infinite loop repeats until the next reposition kills _seq.
                seq.SetLoops(-1);
            }
            else
            {
                tempDistY1 = -1 - transform.position.y;

                seq.Append(transform.DOMoveY(-1, Mathf.Abs(tempDistY1) * duration).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveY(tempEndY, 6f).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveY(tempStartY, (Mathf.Abs(tempStartY - tempEndY)) * duration).SetEase(Ease.Linear));
                seq.SetLoops(-1);                
            }

            _movDontX = true;
        }

        if(_movDontX == false && Static._score > 0 && (Static._throwCount % 10) == 0)
        {
            // The span is 1.5 units covered in 3 s, so 2 s per unit gives the end legs the same
            // speed as the full sweep.
            float duration = 2f;
            float tempEndX = 2f;
            float tempStartX = transform.position.x;
            float tempDistX1 = tempEndX - transform.position.x;

            if (UnityEngine.Random.Range(1, 100) > 50)
            {
                // The goal's x is at most 1.99, so tempDistX1 is positive.
                seq.Append(transform.DOMoveX(tempEndX, tempDistX1 * duration).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveX(0.5f, 3f).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveX(tempStartX, (Mathf.Abs(tempStartX - 0.5f)) * duration).SetEase(Ease.Linear));
                seq.SetLoops(-1);
            }
            else
            {
                tempDistX1 = 0.5f - transform.position.x;

                seq.Append(transform.DOMoveX(0.5f, Mathf.Abs(tempDistX1) * duration).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveX(tempEndX, 3f).SetEase(Ease.Linear));
                seq.Append(transform.DOMoveX(tempStartX, (Mathf.Abs(tempStartX - tempEndX)) * duration).SetEase(Ease.Linear));
                seq.SetLoops(-1);
            }
        }

        _seq = seq;
    }
    
    void SetCoinPos(Vector3 target)
    {
        // The target is stretched vertically away from the ball: y' = y + 3(y - ballY). For
        // example, goal y 1 and ball y 0 give 4. An angle above 90 is mirrored so BallisticVel
        // always gets an elevation of 90 or less.
        target = new Vector3(target.x, target.y + (target.y - Static._ballPos.y) * 3f, 0);

        float tempAngle = getAngle(Static._ballPos, target);

        if (tempAngle > 90f)
        {
            tempAngle = 180f - tempAngle;
        }
        Vector3 tempVec = BallisticVel(Static._ballPos, target, tempAngle);

        setTrajectoryPoints(Static._ballPos, tempVec);
    }

    /// <summary>
    /// Returns the launch velocity that reaches target at the given elevation, using the 3D gravity
    /// magnitude. The angle must lie strictly between 0 and 90, since Tan and Sin(2a) of 0 would
    /// divide by zero. A negative corrected distance would give NaN from Sqrt.
    /// </summary>
    Vector3 BallisticVel(Vector3 ball, Vector3 target, float angle)
    {
        var dir = target - ball; // get target direction
        var h = dir.y;  // get height difference
        dir.y = 0;  // remove height
        var dist = dir.magnitude; // get horizontal direction
        var a = angle * Mathf.Deg2Rad;  // convert angle to radians
        dir.y = dist * Mathf.Tan(a);  // set dir to the elevation angle
        dist += h / Mathf.Tan(a);  // correct for small height differences
                                   // calculate the velocity magnitude
        var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
        return vel * dir.normalized;
    }

    /// <summary>
    /// Returns the angle in degrees from pos1 to pos2; for example a step of (1,1) gives 45.
    /// </summary>
    float getAngle(Vector3 pos1, Vector3 pos2)
    {
        float dx = pos2.x - pos1.x;
        float dy = pos2.y - pos1.y;
        float theta = Mathf.Atan2(dy, dx);
        float angle = theta * 180 / Mathf.PI;
        return angle;
    }

    /// <summary>
    /// Samples the arc once, at 0.45 s, with drop g·t²/1.3 from 2D gravity, and moves the coin
    /// there at z = 2. It tilts the coin along the velocity at that time, using 3D gravity. The UI
    /// coin image is then moved to the same position.
    /// </summary>
    void setTrajectoryPoints(Vector3 pStartPosition, Vector3 pVelocity)
    {
        float velocity = Mathf.Sqrt((pVelocity.x * pVelocity.x) + (pVelocity.y * pVelocity.y));

        float angle = Mathf.Rad2Deg * (Mathf.Atan2(pVelocity.y, pVelocity.x));
        float fTime = 0;

        fTime += 0.45f;
        float dx = velocity * fTime * Mathf.Cos(angle * Mathf.Deg2Rad);
        float dy = velocity * fTime * Mathf.Sin(angle * Mathf.Deg2Rad) - (Physics2D.gravity.magnitude * fTime * fTime / 1.3f);
        Vector3 pos = new Vector3(pStartPosition.x + dx, pStartPosition.y + dy, 2);

        _coin.transform.position = pos;
        _coin.GetComponent<Renderer>().enabled = true;
        _coin.transform.eulerAngles = new Vector3(0, 0, (Mathf.Atan2(pVelocity.y - (Physics.gravity.magnitude * fTime), pVelocity.x) * Mathf.Rad2Deg));

        GameUIObject.Instance._coinImage.rectTransform.position = pos;
    }
}
