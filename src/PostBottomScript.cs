/*
 * Scores a ball that drops through the goal from above. Entering this lower trigger stamps the
 * time, marks the ball, and plays the goal sounds when PostTopScript's stamp is set and earlier.
 * Leaving the trigger repeats that order check and skips the ball if Static._isSuccess is already
 * set. It then awards points: a clean shot, where neither side post recorded a hit, adds
 * combo-based points and coins and extends the combo, while any other goal resets the combo and
 * adds 1 or 2. Results go into Static's shared fields and GameUIObject's labels, and SaveUserData
 * persists them.
 */
using DG.Tweening;
using UnityEngine;

public class PostBottomScript : MonoBehaviour
{
    public PostTopScript _topPost;
    public PostSideScript _leftPost;
    public PostSideScript _rightPost;
    
    public System.DateTime time;
    
    private void OnTriggerEnter2D(Collider2D c)
    {
        // The _isPassedBottom flag lets only the first entry of each ball count, so a ball
        // lingering in the trigger does not restamp the time.
        if (c.gameObject.tag == "Ball" && !c.GetComponent<BallScript>()._isPassedBottom)
        {
            time = System.DateTime.UtcNow;
            Debug.Log("bottom" + time);
            c.GetComponent<BallScript>()._isPassedBottom = true;
            // 5000-12-31 is the value PostTopScript.time starts with, so a goal needs the top
            // trigger to have been entered first and strictly earlier than this one.
            if (_topPost.time.CompareTo(new System.DateTime(5000, 12, 31)) != 0 && time.CompareTo(new System.DateTime(5000, 12, 31)) != 0 && _topPost.time < time)
            {
                SoundResources.Instance.OnGoal();
                SoundResources.Instance.OnGoalEffect();
            }
        }
    }
    
    private void OnTriggerExit2D(Collider2D c)
    {
        // Scoring happens on exit, not entry, and only for a ball that was marked on entry and
        // passes the same top-before-bottom check. Once Static._isSuccess is set, it blocks
        // further scoring until other code clears it.
        if (c.gameObject.tag == "Ball" && !Static._isSuccess && c.GetComponent<BallScript>()._isPassedBottom && _topPost.time.CompareTo(new System.DateTime(5000, 12, 31)) != 0 && time.CompareTo(new System.DateTime(5000, 12, 31)) != 0 && _topPost.time < time)
        {
            int score = 0;
            // The shot is clean only if neither side post flagged a collision, and PostSideScript
            // never clears its own flag.
            if (_leftPost._isClean && _rightPost._isClean)
            {
                // The label shows the combo before the increment further down, so the second clean
                // goal in a row reads Combo +1.
                GameUIObject.Instance._combo.text = "Combo +" + Static._combo;
                if (c.GetComponent<BallScript>()._isHighScore)
                {
                    // A high-score ball earns 6 plus twice the combo score: with _comboScore at 2
                    // this adds 10 points and 2 coins.
                    Static._score += (6 + Static._comboScore * 2);
                    score = (6 + Static._comboScore * 2);
                    Static._coin += 2;
                    GameUIObject.Instance._coin.text = Static._coin.ToString("N0");
                    
                    SoundResources.Instance.OnCoinEffect();
                    SoundResources.Instance.OnAYeahYeah();
                    SoundResources.Instance.OnCheers();
                    
                    GameUIObject.Instance._extraCoin.text = "Extra Coin! +2";
                    GameUIObject.Instance._extraCoin.gameObject.SetActive(true);
                    GameUIObject.Instance._extraCoin.transform.localScale = new Vector3(0, 0, 0);
                    GameUIObject.Instance._extraCoin.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
                    // The second tween scales to the same size, so it only acts as a timer whose
                    // completion hides the label about 0.8 s after it appears.
                    GameUIObject.Instance._extraCoin.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(0.5f).OnComplete(()=>GameUIObject.Instance._extraCoin.gameObject.SetActive(false));
                    
                    GameUIObject.Instance._doubleShotPanel.gameObject.SetActive(true);
                    GameUIObject.Instance._doubleShotPanel.rectTransform().localScale = new Vector3(1, 0, 1);
                    GameUIObject.Instance._doubleShotPanel.rectTransform().DOScaleY(1, 0.2f);
                    // The panel opens vertically in 0.2 s while its first child slides in from x
                    // 1090 to 0, then out to -1090, and the panel closes and deactivates after 1
                    // s.
                    GameUIObject.Instance._doubleShotPanel.GetChild(0).rectTransform().anchoredPosition = new Vector3(1090, 0);
                    GameUIObject.Instance._doubleShotPanel.GetChild(0).rectTransform().DOAnchorPosX(0, 0.3f).SetDelay(0.2f);
                    GameUIObject.Instance._doubleShotPanel.GetChild(0).rectTransform().DOAnchorPosX(-1090, 0.3f).SetDelay(0.8f);
                    GameUIObject.Instance._doubleShotPanel.rectTransform().DOScaleY(0, 0.2f).SetDelay(1f).OnComplete(()=>GameUIObject.Instance._doubleShotPanel.gameObject.SetActive(false));
                }
                else
                {
                    // Clean shot: 3 plus the combo score, as the pop-up shows.
                    Static._score += (3 + Static._comboScore);
                    // With _comboScore at 2 this gives 5 points.
                    score = (3 + Static._comboScore);
                    Static._coin++;
                    GameUIObject.Instance._coin.text = Static._coin.ToString("N0");
                    
                    SoundResources.Instance.OnCoinEffect();
                    
                    GameUIObject.Instance._extraCoin.text = "Extra Coin! +1";
                    GameUIObject.Instance._extraCoin.gameObject.SetActive(true);
                    GameUIObject.Instance._extraCoin.transform.localScale = new Vector3(0, 0, 0);
                    GameUIObject.Instance._extraCoin.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
                    GameUIObject.Instance._extraCoin.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(0.5f).OnComplete(()=>GameUIObject.Instance._extraCoin.gameObject.SetActive(false));
                }
                // This is checked before the increment, so the combo pop-up is skipped on the
                // first clean goal of a streak.
                if (Static._combo > 0)
                {
                    GameUIObject.Instance._combo.gameObject.SetActive(true);
                    GameUIObject.Instance._combo.transform.localScale = new Vector3(0, 0, 0);
                    GameUIObject.Instance._combo.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
                    GameUIObject.Instance._combo.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(0.5f).OnComplete(()=>GameUIObject.Instance._combo.gameObject.SetActive(false));
                }
                
                SoundResources.Instance.OnCleanEffect();
                GameUIObject.Instance._cleanShot.gameObject.SetActive(true);
                GameUIObject.Instance._cleanShot.transform.localScale = new Vector3(0, 0, 0);
                GameUIObject.Instance._cleanShot.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
                GameUIObject.Instance._cleanShot.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(0.5f).OnComplete(()=>GameUIObject.Instance._cleanShot.gameObject.SetActive(false));
                
                // Both counters grow only on clean goals, so the next clean shot scores 1 point
                // more for a normal ball or 2 more for a high-score ball.
                Static._combo++;
                
                Static._comboScore++;
            }
            else
            {
                // Any goal that touched a side post ends the streak and earns a flat 1 point, or 2
                // for a high-score ball.
                Static._combo = 0;
                
                Static._comboScore = 0;
                
                if(c.GetComponent<BallScript>()._isHighScore)
                {
                    SoundResources.Instance.OnAYeahYeah();
                    SoundResources.Instance.OnCheers();
                    GameUIObject.Instance._doubleShotPanel.gameObject.SetActive(true);
                    GameUIObject.Instance._doubleShotPanel.rectTransform().localScale = new Vector3(1, 0, 1);
                    GameUIObject.Instance._doubleShotPanel.rectTransform().DOScaleY(1, 0.2f);
                    GameUIObject.Instance._doubleShotPanel.GetChild(0).rectTransform().anchoredPosition = new Vector3(1090, 0);
                    GameUIObject.Instance._doubleShotPanel.GetChild(0).rectTransform().DOAnchorPosX(0, 0.3f).SetDelay(0.2f);
                    GameUIObject.Instance._doubleShotPanel.GetChild(0).rectTransform().DOAnchorPosX(-1090, 0.3f).SetDelay(0.8f);
                    GameUIObject.Instance._doubleShotPanel.rectTransform().DOScaleY(0, 0.2f).SetDelay(1f).OnComplete(()=>GameUIObject.Instance._doubleShotPanel.gameObject.SetActive(false));
                    Static._score += 2;
                    score = 2;
                }
                else
                {
                    Static._score += 1;
                    score = 1;
                }
            }
            
            transform.GetChild(0).gameObject.SetActive(true);
            // Only the best-score label changes here; Static._bestScore itself is not assigned in
            // this method.
            if (Static._score > Static._bestScore)
            {
                GameUIObject.Instance._bestScore.text = Static._score.ToString("N0");
            }
            
            GameUIObject.Instance._getScore.gameObject.SetActive(true);
            // The floating pop-up is placed at this trigger's position and shows the points from
            // this goal alone.
            GameUIObject.Instance._getScore.rectTransform.position = transform.position;
            GameUIObject.Instance._getScore.text = "+ " + score;
            GameUIObject.Instance._getScore.transform.localScale = new Vector3(0, 0, 0);
            GameUIObject.Instance._getScore.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
            GameUIObject.Instance._getScore.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(0.5f).OnComplete(()=>GameUIObject.Instance._getScore.gameObject.SetActive(false));
            
            Debug.Log("Score " + Static._score);
            
            // Past 10 points, Random.Range(1, 100) yields 1 to 99, so 19 of 99 goals set the wind
            // to an integer from -3 to 3. Every other goal clears it.
            if (Static._score > 10 && UnityEngine.Random.Range(1, 100) < 20)
            {
                Static._wind = Random.Range(-3, 4);
            }
            else
            {
                Static._wind = 0;
            }
            
            GameUIObject.Instance._score.text = Static._score.ToString("N0");
            // Raises the ball's gravity after the goal, and _isPassGoal lets WallScript destroy
            // the ball without ending the game.
            c.GetComponent<Rigidbody2D>().gravityScale = 1.5f;
            Static._isSuccess = true;
            c.transform.GetComponent<BallScript>()._isPassGoal = true;
            // Persists coins and the other saved fields after every goal; the score is not among
            // them.
            Static.SaveUserData();
        }
    }
}
