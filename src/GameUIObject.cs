/*
 * Holds the editor-assigned references to the game's panels, texts, images and buttons, and hands
 * them to other scripts through the static Instance property. Gameplay code such as the goal post
 * and the main controller reads and writes these fields through GameUIObject.Instance rather than
 * holding its own links. The first access searches the scene for an existing component. Only if
 * none is found does it create a new "UILayer" object whose fields are all unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class GameUIObject : MonoBehaviour
{
    public GameObject _startPanel;
    public GameObject _endPanel;
    public GameObject _pausePanel;
    public GameObject _zombiePanel;
    public GameObject _backPanel;
    public GameObject _settingsPanel;
    public GameObject _quitPanel;

    public TextMeshProUGUI _score;
    public TextMeshProUGUI _coin;
    public TextMeshProUGUI _bestScore;
    public TextMeshProUGUI _extraCoin;
    public TextMeshProUGUI _endScore;
    public TextMeshProUGUI _endCoin;
    public TextMeshProUGUI _endBestScore;

    public GameObject _newRecordText;

    public TextMeshProUGUI _zombieShopCoin;
    public TextMeshProUGUI _backShopCoin;

    public Transform _zombieGrid;
    public Transform _backGrid;

    /// <summary>
    /// GoalPostScript indexes elements 0 to 2 directly, so this array needs at least three entries.
    /// </summary>
    public Image[] _windArrow;
    public Image _coinImageUI;
    public Image _coinImage;

    public GameObject _pauseBtn;

    public Button _soundBtn;
    public Sprite[] _soundImage;

    public TextMeshProUGUI _cleanShot;
    public TextMeshProUGUI _getScore;
    public TextMeshProUGUI _combo;

    public Transform _doubleShotPanel;

    private static GameUIObject _instance;
    public static GameUIObject Instance
    {
        get
        {
            // Unity's overloaded truth test also treats a destroyed component as missing, so the
            // scene search runs again after the old instance is gone.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(GameUIObject)) as GameUIObject;
                if (!_instance)
                {
                    var go = new GameObject("UILayer");
                    _instance = go.AddComponent(typeof(GameUIObject)) as GameUIObject;
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }
}
