/*
 * Shows the background sprite for the shared background index, loading it at start and again
 * whenever that index changes.
 */
using UnityEngine;

public class BackScript : MonoBehaviour
{
    public SpriteRenderer _background;

    public int _selectedBack;

    void Start()
    {
        OnChangeBack();
    }

    void OnChangeBack()
    {
        // The index is zero-based and the resource name is one-based, so index 2 loads Bg/bg3.
        _background.sprite = Resources.Load<Sprite>(string.Format("Bg/bg{0}", Static._selectedBack + 1));
    }

    void Update()
    {
        if(_selectedBack != Static._selectedBack)
        {
            _selectedBack = Static._selectedBack;
            OnChangeBack();
        }
    }
}
