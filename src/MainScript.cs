/*
 * Handles throwing and round setup. Touch start spawns a frozen ball at Static._ballPos and shows
 * the preview path, drag re-aims it, and touch up releases it with the computed velocity plus
 * wind. Each touch is mapped to an exaggerated aim point, the angle is folded to at most 90, and
 * BallisticVel gives the velocity. Every touch handler ignores input unless the game type is
 * Running. Awake sizes the unlock lists from the shop grids and loads saved data, while OnStart
 * and Reset prepare a round.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MainScript : MonoBehaviour
{
    public GameObject _ball;
    public Transform _balls;
    public GameObject _paths;
    public GameObject _zombie;
    public GameObject _post;
    
    private Vector3 _clickPos;

    /// <summary>
    /// setTrajectoryPoints writes indices 0 to 9, so at least ten points must be assigned.
    /// </summary>
    public List<GameObject> trajectoryPoints;
    public float journeyTime = 1.0f;

    private static MainScript _instance;

    void Awake()
    {
        Application.targetFrameRate = 60;

        // Each unlock list gets one entry per shop grid child, with only the first unlocked. The
        // lists are built before Static.LoadUserData runs.
        for (int i = 0; i < GameUIObject.Instance._zombieGrid.childCount; i++)
        {
            Static._characterList.Add(false);
        }
        Static._characterList[0] = true;

        for (int i = 0; i < GameUIObject.Instance._backGrid.childCount; i ++)
        {
            Static._backList.Add(false);
        }
        Static._backList[0] = true;

        Static.LoadUserData();
        AudioListener.volume = Static._isSoundOn ? 1f : 0f;

        // "N0" groups thousands with no decimals; for example, 12345 becomes "12,345" under an
        // English culture.
        GameUIObject.Instance._bestScore.text = Static._bestScore.ToString("N0");
        GameUIObject.Instance._coin.text = Static._coin.ToString("N0");  
    }

    public static MainScript Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(MainScript)) as MainScript;
                if (!_instance)
                {
                    var go = new GameObject("GameLayer");
                    _instance = go.AddComponent(typeof(MainScript)) as MainScript;
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    void Start()
    {
        BannerAds.Instance.InitTest(BannerAds.BannerType.Small, "YOUR_TEST_DEVICE_ID");

        BannerAds.Instance.Show(BannerAds.BannerType.Small);
    }

    Vector3 BallisticVel(Vector3 ball, Vector3 target, float angle)
    {
        var dir = target - ball; // get target direction
        var h = dir.y;  // get height difference
        dir.y = 0;  // remove height
        var dist = dir.magnitude; // get horizontal direction
        var a = angle * Mathf.Deg2Rad;  // convert angle to radians
        dir.y = dist * Mathf.Tan(a);  // set dir to the elevation angle
        dist += h / Mathf.Tan(a);  // correct for small height differences
                                   // calculate the velocity magnitude
        var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
        return vel * dir.normalized;
    }

    public void OnTouchStart(Gesture g)
    {
        if (Static._gameType != GameType.Running)
        {
            return;
        }

        _zombie.GetComponent<Animator>().Play("GetHead");

        _paths.SetActive(true);

        // The new ball becomes the last child of _balls, which is how OnDrag and OnTouchUp find
        // it. It stays frozen until release.
        GameObject tempBall = Instantiate(_ball, Static._ballPos, Quaternion.identity);
        tempBall.transform.SetParent(_balls);
        tempBall.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;

        _clickPos = Camera.main.ScreenToWorldPoint(new Vector3(g.position.x, g.position.y, 10.0f));
        // The aim point is x' = x + 2(x - bx) - 4 and y' = y + 3(y - by) + 10. For a ball at (0,0)
        // and a touch at (1,1), this gives (-1, 14). Its angle of about 94.1° is then folded to
        // 85.9°.
        _clickPos = new Vector3(_clickPos.x + (_clickPos.x - tempBall.transform.position.x) * 2f - 4, _clickPos.y + (_clickPos.y - tempBall.transform.position.y) * 3f + 10, 0);

        float tempAngle = getAngle(tempBall.transform.position, _clickPos);

        if (tempAngle > 90f)
        {
            tempAngle = 180f - tempAngle;
        }        
        Vector3 tempVec = BallisticVel(tempBall.transform.position, _clickPos, tempAngle);

        setTrajectoryPoints(tempBall.transform.position, tempVec);
    }

    public void OnDrag(Gesture g)
    {
        if (Static._gameType != GameType.Running)
        {
            return;
        }

        // This relies on OnTouchStart having already added a ball to _balls.
        GameObject tempBall = _balls.GetChild(_balls.childCount - 1).gameObject;
        _clickPos = Camera.main.ScreenToWorldPoint(new Vector3(g.position.x, g.position.y, 10.0f));
        _clickPos = new Vector3(_clickPos.x + (_clickPos.x - tempBall.transform.position.x) * 2f - 4, _clickPos.y + (_clickPos.y - tempBall.transform.position.y) * 3f + 10, 0);

        float tempAngle = getAngle(tempBall.transform.position, _clickPos);

        if (tempAngle > 90f)
        {
            tempAngle = 180f - tempAngle;
        }
        Vector3 tempVec = BallisticVel(tempBall.transform.position, _clickPos, tempAngle);

        setTrajectoryPoints(tempBall.transform.position, tempVec);
    }

    public void OnTouchUp(Gesture g)
    {
        if (Static._gameType != GameType.Running)
        {
            return;
        }

        SoundResources.Instance.OnShootEffect();

        _zombie.GetComponent<Animator>().Play("Throw");

        // MoveBoard reads this count to choose a slide on multiples of 10 and 25.
        Static._throwCount++;

        _paths.SetActive(false);

        GameObject tempBall = _balls.GetChild(_balls.childCount - 1).gameObject;
        tempBall.SetActive(true);
        tempBall.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        
        _clickPos = Camera.main.ScreenToWorldPoint(new Vector3(g.position.x, g.position.y, 10.0f));
        _clickPos = new Vector3(_clickPos.x + (_clickPos.x - tempBall.transform.position.x) * 2f - 4, _clickPos.y + (_clickPos.y - tempBall.transform.position.y) * 3f + 10, 0);

        float tempAngle = getAngle(tempBall.transform.position, _clickPos);

        if (tempAngle > 90f)
        {
            tempAngle = 180f - tempAngle;
        }        
        Vector3 tempVec = BallisticVel(tempBall.transform.position, _clickPos, tempAngle);

        Debug.Log(tempVec);

        // Each wind unit adds 0.35 to the horizontal speed, so wind -2 adds -0.7. The preview path
        // does not include this push.
        tempBall.GetComponent<Rigidbody2D>().velocity = tempVec + new Vector3(0.35f * Static._wind, 0, 0);
        tempBall.GetComponent<Rigidbody2D>().angularVelocity = -150f;
    }

    float getAngle(Vector3 pos1, Vector3 pos2)
    {
        float dx = pos2.x - pos1.x;
        float dy = pos2.y - pos1.y;
        float theta = Mathf.Atan2(dy, dx);
        float angle = theta * 180 / Mathf.PI;
        return angle;
    }

    /// <summary>
    /// Places ten preview dots at t = 0.09, 0.18 … 0.90 s, with drop g·t²/1.3 from 2D gravity. Each
    /// dot is tilted along the velocity at its time, using 3D gravity.
    /// </summary>
    void setTrajectoryPoints(Vector3 pStartPosition, Vector3 pVelocity)
    {
        float velocity = Mathf.Sqrt((pVelocity.x * pVelocity.x) + (pVelocity.y * pVelocity.y));

        float angle = Mathf.Rad2Deg * (Mathf.Atan2(pVelocity.y, pVelocity.x));
        float fTime = 0;

        fTime += 0.09f;
        for (int i = 0; i < 10; i++)
        {            
            float dx = velocity * fTime * Mathf.Cos(angle * Mathf.Deg2Rad);
            float dy = velocity * fTime * Mathf.Sin(angle * Mathf.Deg2Rad) - (Physics2D.gravity.magnitude * fTime * fTime / 1.3f);
            Vector3 pos = new Vector3(pStartPosition.x + dx, pStartPosition.y + dy, 2);
            trajectoryPoints[i].transform.position = pos;
            trajectoryPoints[i].GetComponent<Renderer>().enabled = true;
            trajectoryPoints[i].transform.eulerAngles = new Vector3(0, 0, (Mathf.Atan2(pVelocity.y - (Physics.gravity.magnitude * fTime), pVelocity.x) * Mathf.Rad2Deg));

            fTime += 0.09f;
        }
    }

    public void Reset()
    {
        _zombie.GetComponent<Animator>().Play("Idle");

        _paths.SetActive(false);

        // Destroy takes effect at the end of the frame, so the children keep their indices while
        // this loop runs.
        for(int i = 0; i < _balls.childCount; i++)
        {
            Destroy(_balls.GetChild(i).gameObject);
        }

        GameUIObject.Instance._pauseBtn.SetActive(false);

        GameUIObject.Instance._score.text = 0.ToString();
        Static._combo = 0;
        Static._comboScore = 0;
    }

    /// <summary>
    /// Zeroes wind, throw count and score before repositioning the goal. OnSetPos stops any running
    /// slide.
    /// </summary>
    public void OnStart()
    {
        Static._wind = 0;

        Static._throwCount = 0;
        Static._score = 0;

        _post.GetComponent<GoalPostScript>()._coin.SetActive(false);
        _post.GetComponent<GoalPostScript>().OnSetPos();

        GameUIObject.Instance._pauseBtn.SetActive(true);

        InterstitialAds.Instance.Init();
    }

    public void OnShowFullAd()
    {
        InterstitialAds.Instance.Show();
    }
}
