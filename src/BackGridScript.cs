/*
 * Builds a shop grid of backgrounds where each child cell gets sprite Bg/bg1, Bg/bg2 and so on and
 * starts either locked with a price or unlocked with a selection marker. Clicking a locked cell
 * buys it if coins allow, marks it owned and saves. Clicking an owned cell selects it, refreshes
 * the markers and closes the panel. The code expects Static._backList to have an entry for every
 * child, and each cell's children in a fixed order: 0 button, 1 to 3 lock overlays (2 being the
 * price text), 4 selected marker.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BackGridScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Format("Bg/bg{0}", i + 1));

            // A per-iteration copy for the click delegate, since the loop variable i is shared
            // across iterations and would equal childCount by the time any button is clicked.
            int index = i;

            if (Static._backList[i] == false)
            {
                this.transform.GetChild(i).GetComponent<Image>().color = new Color(0, 0, 0);
                // The price is index times 100, so the first cell costs 0 and cell 12 shows
                // "1,200" through the N0 group separator.
                this.transform.GetChild(index).GetChild(2).GetComponent<TextMeshProUGUI>().text = (index * 100).ToString("N0");
            }
            else
            {
                this.transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1);
                this.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
                this.transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
                this.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
                if (Static._selectedBack == i)
                {
                    this.transform.GetChild(i).GetChild(4).gameObject.SetActive(true);
                }
                else
                {
                    this.transform.GetChild(i).GetChild(4).gameObject.SetActive(false);
                }
            }

            this.transform.GetChild(i).GetChild(0).GetComponent<Button>().onClick.AddListener(delegate
            {

                if (Static._backList[index] == false)
                {
                    // The price is read back from the label, so AllowThousands is needed to parse
                    // the separator that N0 wrote.
                    int coin = int.Parse(this.transform.GetChild(index).GetChild(2).GetComponent<TextMeshProUGUI>().text, NumberStyles.AllowThousands);
                    if (Static._coin >= coin)
                    {

                        Static._coin -= coin;
                        GameUIObject.Instance._coin.text = Static._coin.ToString("N0");
                        GameUIObject.Instance._backShopCoin.text = Static._coin.ToString("N0");

                        Static._backList[index] = true;
                        Static.SaveUserData();

                        this.transform.GetChild(index).GetComponent<Image>().color = new Color(1, 1, 1);
                        this.transform.GetChild(index).GetChild(1).gameObject.SetActive(false);
                        this.transform.GetChild(index).GetChild(2).gameObject.SetActive(false);
                        this.transform.GetChild(index).GetChild(3).gameObject.SetActive(false);

                        // Unlock back
                    }
                }
                else
                {
                    // Select back
                    GameUIEvent.Instance.OnSelectBack(index);
                    // Markers are redrawn from Static._selectedBack after the select event has
                    // been raised.
                    SelectedBg();
                    GameUIObject.Instance._backPanel.SetActive(false);
                }
            });
        }
    }

    /// <summary>
    /// Only owned cells have their marker toggled, and locked cells are left untouched.
    /// </summary>
    private void SelectedBg()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            if (Static._backList[i] == true)
            {
                if (Static._selectedBack == i)
                {
                    this.transform.GetChild(i).GetChild(4).gameObject.SetActive(true);
                }
                else
                {
                    this.transform.GetChild(i).GetChild(4).gameObject.SetActive(false);
                }
            }
        }
    }
}
