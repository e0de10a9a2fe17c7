/*
 * Destroys any ball hitting this trigger, ending the game first unless that ball already scored.
 */
using UnityEngine;

public class WallScript : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c != null && c.gameObject.tag == "Ball")
        {
            if(!c.transform.GetComponent<BallScript>()._isPassGoal) GameUIEvent.Instance.OnEndGame();
            Destroy(c.gameObject);
        }
    }
}
