/*
 * Gives a ball the selected character's head sprite and stops balls from colliding with each other
 * after they first touch.
 */
using UnityEngine;

public class BallScript : MonoBehaviour
{
    public bool _isPassGoal;
    public bool _isPassedTop;
    public bool _isPassedBottom;
    public bool _isHighScore;
    public bool _isEnter;
    public bool _isExit;
    public float _isEnterPosY;
    public float _isExitPosY;

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_head", Static._selectedCharacter + 1));
    }

    void OnCollisionEnter2D(Collision2D c)
    {
        if (c.gameObject.tag == "Ball")
        {
            // Ignoring this collider pair lets later ball-on-ball contacts pass through instead of
            // bouncing.
            Physics2D.IgnoreCollision(c.collider, GetComponent<Collider2D>());
        }
    }
}
