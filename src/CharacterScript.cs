/*
 * Dresses a figure's eight body-part renderers with the sprites of the selected character, loading
 * them at start and again whenever the shared selection index differs from the cached copy. Start
 * does not set the cache. If the cache starts out different from the shared index, the first
 * Update reloads the same sprites once.
 */
using UnityEngine;

public class CharacterScript : MonoBehaviour
{
    public SpriteRenderer _head;
    public SpriteRenderer _body;
    public SpriteRenderer _rightHand;
    public SpriteRenderer _rightArm;
    public SpriteRenderer _leftHand;
    public SpriteRenderer _leftArm;
    public SpriteRenderer _rightLeg;
    public SpriteRenderer _leftLeg;

    public int _selectedCharacter;

    void Start()
    {
        OnChangeCharacter();
    }

    void OnChangeCharacter()
    {
        // Resource names use a one-based number, so selection index 0 loads Characters/c1_head,
        // c1_body and so on.
        _head.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_head", Static._selectedCharacter + 1));
        _body.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_body", Static._selectedCharacter + 1));
        _rightHand.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_right_hand", Static._selectedCharacter + 1));
        _rightArm.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_right_arm", Static._selectedCharacter + 1));
        _leftHand.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_left_hand", Static._selectedCharacter + 1));
        _leftArm.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_left_arm", Static._selectedCharacter + 1));
        _rightLeg.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_right_leg", Static._selectedCharacter + 1));
        _leftLeg.sprite = Resources.Load<Sprite>(string.Format("Characters/c{0}_left_leg", Static._selectedCharacter + 1));
    }

    void Update()
    {
        // Checking each frame means a shop choice made elsewhere reaches this figure without a
        // direct call.
        if(_selectedCharacter != Static._selectedCharacter)
        {
            _selectedCharacter = Static._selectedCharacter;
            OnChangeCharacter();
        }
    }
}
