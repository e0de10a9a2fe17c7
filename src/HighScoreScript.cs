/*
 * Marks any collider tagged "Ball" that enters this trigger as a high-score ball.
 */
using UnityEngine;

public class HighScoreScript : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D c)
    {
        if(c.gameObject.tag == "Ball")
        {
            c.GetComponent<BallScript>()._isHighScore = true;
        }
    }
}
