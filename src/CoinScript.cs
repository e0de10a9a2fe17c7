/*
 * On contact with a ball, hides this coin and flies a UI coin image to the coin counter in two
 * tween stages. When the image lands, it adds one coin, updates the counter text and saves.
 */
using UnityEngine;
using DG.Tweening;

public class CoinScript : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D c)
    {
        if (c.gameObject.tag == "Ball")
        {
            SoundResources.Instance.OnCoinEffect();

            gameObject.SetActive(false);

            GameUIObject.Instance._coinImage.gameObject.SetActive(true);
            // The first 0.3 s grows the image and moves it to world point (0, 1, 0), then starts
            // its animator.
            GameUIObject.Instance._coinImage.rectTransform.DOScale(2f, 0.3f);
            GameUIObject.Instance._coinImage.rectTransform.DOMove(new Vector3(0.0f, 1f, 0.0f), 0.3f).OnComplete(() =>
            {
                GameUIObject.Instance._coinImage.GetComponent<Animator>().enabled = true;
            });

            Vector3 vec3Pos = GameUIObject.Instance._coinImageUI.rectTransform.position;
            float fWidth = 0.6f;
            float fHeight = 0.6f;
            // Taking half of 0.6 puts the target 0.3 left of and 0.3 below the counter's position.
            vec3Pos = new Vector3(vec3Pos.x - fWidth / 2, vec3Pos.y - fHeight / 2, vec3Pos.z);
            // The 0.5 s delay lets the first move finish before the flight to the counter starts.
            GameUIObject.Instance._coinImage.rectTransform.DOMove(vec3Pos, 0.5f).SetDelay(0.5f);
            GameUIObject.Instance._coinImage.rectTransform.DOScale(new Vector3(0.68f, 0.68f, 1f), 0.5f).SetDelay(0.5f).OnComplete(() =>
            {
                GameUIObject.Instance._coinImage.GetComponent<Animator>().enabled = false;
                GameUIObject.Instance._coinImage.gameObject.SetActive(false);
                // Copying this coin's sprite readies the image for the next pickup.
                GameUIObject.Instance._coinImage.sprite = GetComponent<SpriteRenderer>().sprite;

                // The count only rises once the second scale tween has finished.
                Static._coin++;
                GameUIObject.Instance._coin.text = Static._coin.ToString("N0");

                Static.SaveUserData();
            });
        }
    }
}
