/*
 * Records when a ball first enters the upper goal trigger, so PostBottomScript can require this
 * entry to come first.
 */
using UnityEngine;

public class PostTopScript : MonoBehaviour
{
    /// <summary>
    /// Holds this far-future value until a ball enters.
    /// </summary>
    public System.DateTime time = new System.DateTime(5000, 12, 31);
    public PostSideScript _leftPost;
    public PostSideScript _rightPost;
    
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.gameObject.tag == "Ball" && !c.GetComponent<BallScript>()._isPassedTop)
        {
            time = System.DateTime.UtcNow;
            c.GetComponent<BallScript>()._isPassedTop = true;
            Debug.Log("top" + time);
        }
    }
}
