/*
 * Builds the character shop from a grid of child entries. Start fills each entry's body-part
 * sprites from Resources paths numbered from c1, applies the locked or unlocked look through
 * ChangeImages, and hooks up its button. Clicking a locked entry buys it when Static._coin covers
 * the price on its label, then saves; clicking an unlocked entry selects it and closes the panel.
 * Both paths redraw every entry, since ChangeImages derives colors, price and labels from
 * Static._characterList and Static._selectedCharacter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ZombieGridScript : MonoBehaviour
{
    void Start()
    {
        // Each child is one entry. Its child 0 holds the figure: part 0 is the head, 1 the body, 2
        // and 3 the right and left arm with the hand beneath each arm, and 4 and 5 the right and
        // left leg. Its child 1 is the button.
        for (int i = 0; i < transform.childCount; i++)
        {
            // Sprite names are 1-based, so the entry at i 0 loads Characters/c1_head.
            transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_head", i+1));
            transform.GetChild(i).GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_body", i+1));
            transform.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_right_hand", i+1));
            transform.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_right_arm", i+1));
            transform.GetChild(i).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_left_hand", i+1));
            transform.GetChild(i).GetChild(0).GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_left_arm", i+1));
            transform.GetChild(i).GetChild(0).GetChild(4).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_right_leg", i+1));
            transform.GetChild(i).GetChild(0).GetChild(5).GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_left_leg", i+1));
            // Reads Static._characterList[i], so that list needs at least as many entries as this
            // grid has children.
            ChangeImages(i);
            // Copies the loop counter so each click handler keeps its own entry index instead of
            // the shared loop variable.
            int index = i;
            transform.GetChild(i).GetChild(1).GetComponent<Button>().onClick.AddListener(()=>
            {
                if (!Static._characterList[index])
                {
                    // The price is parsed from the label text that ChangeImages wrote; for
                    // example, entry 3 shows 150.
                    int coin = int.Parse(transform.GetChild(index).GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text);
                    // With too few coins, the click does nothing.
                    if (Static._coin >= coin)
                    {
                        Static._coin -= coin;
                        GameUIObject.Instance._coin.text = Static._coin.ToString("N0");
                        GameUIObject.Instance._zombieShopCoin.text = Static._coin.ToString("N0");
                        Static._characterList[index] = true;
                        Static.SaveUserData();
                        // Hides the lock marker and price and shows the status label, whose text
                        // the redraw below sets.
                        transform.GetChild(index).GetChild(1).GetChild(0).gameObject.SetActive(false);
                        transform.GetChild(index).GetChild(1).GetChild(1).gameObject.SetActive(false);
                        transform.GetChild(index).GetChild(1).GetChild(2).gameObject.SetActive(true);
                        // Redraws every entry so the bought one loses its silhouette and gains its
                        // Use or Current label.
                        for (int j = 0; j < transform.childCount; j++)
                        {
                            ChangeImages(j);
                        }
                    }
                }
                else
                {
                    // The redraw reads Static._selectedCharacter, so the labels reflect whatever
                    // selection OnSelectZombie leaves there.
                    GameUIEvent.Instance.OnSelectZombie(index);
                    GameUIObject.Instance._zombiePanel.SetActive(false);
                    for (int j = 0; j < transform.childCount; j++)
                    {
                        ChangeImages(j);
                    }
                }
            });
        }
    }

    private void ChangeImages(int i)
    {
        if (!Static._characterList[i])
        {
            // A black tint turns each part into a silhouette for a locked character.
            transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(0).GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(0).GetChild(4).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(0).GetChild(5).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0, 0,0);
            transform.GetChild(i).GetChild(1).GetChild(0).gameObject.SetActive(true);
            transform.GetChild(i).GetChild(1).GetChild(1).gameObject.SetActive(true);
            transform.GetChild(i).GetChild(1).GetChild(2).gameObject.SetActive(false);
            // The price is 50 per index, so entry 0 costs 0 and entry 4 costs 200.
            transform.GetChild(i).GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text = (i*50).ToString("N0");
        }
        else
        {
            transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(0).GetChild(3).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(0).GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(0).GetChild(4).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(0).GetChild(5).GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1,1);
            transform.GetChild(i).GetChild(1).GetChild(0).gameObject.SetActive(false);
            transform.GetChild(i).GetChild(1).GetChild(1).gameObject.SetActive(false);
            transform.GetChild(i).GetChild(1).GetChild(2).gameObject.SetActive(true);
            // Only the selected character reads Current; other unlocked ones read Use.
            if (Static._selectedCharacter == i)
            {
                transform.GetChild(i).GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "Current";
            }
            else
            {
                transform.GetChild(i).GetChild(1).GetChild(2).GetComponent<TextMeshProUGUI>().text = "Use";
            }
        }
    }
}
