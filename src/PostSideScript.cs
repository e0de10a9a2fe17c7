/*
 * Flags a ball collision as spoiling a clean shot and plays the bounce sound.
 */
using UnityEngine;

public class PostSideScript : MonoBehaviour
{
    public bool _isClean = true;
    
    private void OnCollisionEnter2D(Collision2D c)
    {
        if (c.collider.tag == "Ball")
        {
            _isClean = false;
            SoundResources.Instance.OnBounceEffect();
        }
    }
}
