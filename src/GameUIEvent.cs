/*
 * Handles UI buttons and the back key. It moves the game between start, running, pause and end
 * states kept in Static._gameType and switches the panels held by GameUIObject on and off.
 * Starting or retrying sets the state to running and then starts MainScript. Ending a game saves a
 * new best score, reports the score to the leaderboard, resets MainScript and may show a
 * full-screen ad. Shop and sound choices go into shared fields and are saved at once. Instance
 * finds or creates the single component on demand.
 */
using UnityEngine;
using DG.Tweening;

public class GameUIEvent : MonoBehaviour
{
    static GameUIEvent _instance;
    
    public static GameUIEvent Instance
    {
        get
        {
            // Unity treats a destroyed component as false, so a stale reference is also looked up
            // again.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(GameUIEvent)) as GameUIEvent;

                if (!_instance)
                {
                    // If the scene has none, a new object named UILayer gets one and is kept
                    // across scene loads.
                    _instance = new GameObject("UILayer").AddComponent(typeof(GameUIEvent)) as GameUIEvent;

                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    void Update()
    {
        // Escape acts as back. Only the first matching branch runs, so pause and resume take
        // priority over any open panel.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            if(Static._gameType == GameType.Running)
            {
                OnPause();
            }
            else if(Static._gameType == GameType.Pause)
            {
                OnResume();
            }
            else if(GameUIObject.Instance._zombiePanel.activeSelf)
            {
                GameUIObject.Instance._zombiePanel.SetActive(false);
            }
            else if(GameUIObject.Instance._backPanel.activeSelf)
            {
                GameUIObject.Instance._backPanel.SetActive(false);
            }
            else if(GameUIObject.Instance._startPanel.activeSelf)
            {
                // Backing out of the start panel opens the quit prompt instead of leaving no
                // panel.
                GameUIObject.Instance._startPanel.SetActive(false);
                GameUIObject.Instance._quitPanel.SetActive(true);
            }
            else if(GameUIObject.Instance._endPanel.activeSelf)
            {
                GameUIObject.Instance._startPanel.SetActive(true);
                GameUIObject.Instance._endPanel.SetActive(false);
            }
            else if(GameUIObject.Instance._settingsPanel.activeSelf)
            {
                GameUIObject.Instance._settingsPanel.SetActive(false);
                GameUIObject.Instance._startPanel.SetActive(true);
            }
        }
    }

    public void OnQuitGame()
    {
        Application.Quit();
    }

    public void OnStartGame()
    {
        GameUIObject.Instance._startPanel.SetActive(false);
        GameUIObject.Instance._score.gameObject.SetActive(true);

        // The state is set before MainScript.OnStart, in the same order as OnRetry and the delayed
        // start in OnPauseToRetry.
        Static._gameType = GameType.Running;
        MainScript.Instance.OnStart();
    }

    public void OnEndGame()
    {
        GameUIObject.Instance._endPanel.SetActive(true);
        GameUIObject.Instance._score.gameObject.SetActive(false);

        // The label is hidden first so a record from an earlier game does not stay on screen.
        GameUIObject.Instance._newRecordText.SetActive(false);

        // Only a strictly higher score counts; matching the best score shows no record and saves
        // nothing.
        if (Static._score > Static._bestScore)
        {
            // New Record
            GameUIObject.Instance._newRecordText.SetActive(true);

            Static._bestScore = Static._score;
            Static.SaveUserData();
        }
        // N0 adds group separators, so 12345 shows as 12,345 in an English culture.
        GameUIObject.Instance._endScore.text = Static._score.ToString("N0");
        GameUIObject.Instance._endCoin.text = Static._coin.ToString("N0");
        GameUIObject.Instance._endBestScore.text = Static._bestScore.ToString("N0");

        // Reporting is asynchronous and its callback only logs the result.
        Social.ReportScore(Static._score, Define._leaderBoardId, (bool result) =>
        {
            if (result)
            {
                Debug.Log("Report score success");
            }
            else
            {
                Debug.Log("Report score Fail");
            }
        });

        Static._gameType = GameType.End;

        // Three wind arrows are hidden, so _windArrow needs entries at indices 0 to 2.
        for(int i = 0; i < 3; i++)
        {
            GameUIObject.Instance._windArrow[i].gameObject.SetActive(false);
        }

        MainScript.Instance.Reset();

        SoundResources.Instance.OnGameOverEffect();

        // If the count starts at zero, the fifth game over gives 5 % 5 == 0 and shows the ad, then
        // again at 10, 15 and so on.
        Static._gameCount++;
        if(Static._gameCount % 5 == 0)
        {
            MainScript.Instance.OnShowFullAd();
        }
    }

    public void OnRetry()
    {
        GameUIObject.Instance._endPanel.SetActive(false);
        GameUIObject.Instance._score.gameObject.SetActive(true);

        Static._gameType = GameType.Running;
        MainScript.Instance.OnStart();
    }

    /// <summary>
    /// The index is zero-based; the sprite loaders add one to build resource names.
    /// </summary>
    public void OnSelectZombie(int index)
    {
        Static._selectedCharacter = index;
        Static.SaveUserData();
    }

    public void OnSelectBack(int index)
    {
        Static._selectedBack = index;
        Static.SaveUserData();
    }

    public void OnZombieShop()
    {
        GameUIObject.Instance._zombieShopCoin.text = Static._coin.ToString("N0");
        GameUIObject.Instance._zombiePanel.SetActive(true);
    }

    public void OnBackShop()
    {
        GameUIObject.Instance._backShopCoin.text = Static._coin.ToString("N0");
        GameUIObject.Instance._backPanel.SetActive(true);
    }

    public void OnPause()
    {
        // A timeScale of 0 freezes time-scaled motion, and the Pause state lets Escape route to
        // OnResume.
        Static._gameType = GameType.Pause;
        GameUIObject.Instance._pausePanel.SetActive(true);

        Time.timeScale = 0f;
    }

    public void OnResume()
    {
        Static._gameType = GameType.Running;
        Time.timeScale = 1f;
        GameUIObject.Instance._pausePanel.SetActive(false);
    }

    /// <summary>
    /// Abandons the run without going through OnEndGame, so no best score, leaderboard report or
    /// game count happens.
    /// </summary>
    public void OnPauseToHome()
    {
        Time.timeScale = 1f;
        GameUIObject.Instance._pausePanel.SetActive(false);
        GameUIObject.Instance._score.gameObject.SetActive(false);
        // None rather than End, so Escape's panel checks apply again, and on the start panel it
        // opens the quit prompt.
        Static._gameType = GameType.None;

        Static._wind = 0;
        Static._throwCount = 0;
        Static._score = 0;

        for (int i = 0; i < 3; i++)
        {
            GameUIObject.Instance._windArrow[i].gameObject.SetActive(false);
        }

        MainScript.Instance.Reset();

        GameUIObject.Instance._startPanel.SetActive(true);
    }

    public void OnPauseToRetry()
    {
        // Time must be restored before the delayed restart, since a time-scaled interval would not
        // advance at 0.
        Time.timeScale = 1f;
        GameUIObject.Instance._pausePanel.SetActive(false);
        GameUIObject.Instance._score.gameObject.SetActive(false);
        Static._gameType = GameType.None;

        Static._wind = 0;
        Static._throwCount = 0;
        Static._score = 0;

        for (int i = 0; i < 3; i++)
        {
            GameUIObject.Instance._windArrow[i].gameObject.SetActive(false);
        }

        MainScript.Instance.Reset();

        Sequence mySequence = DOTween.Sequence();

        mySequence.AppendInterval(0.01f);
        mySequence.AppendCallback(() =>
        {
            GameUIObject.Instance._score.gameObject.SetActive(true);

            Static._gameType = GameType.Running;
            MainScript.Instance.OnStart();
        });
    }

    public void OnSendEmail()
    {
        DGNative.PopEmailWindow(Define._emailTitle, Define._emailText, Define._emailUrl);
    }

    public void OnOpenFacebookUrl()
    {
        Application.OpenURL(Define._facebookUrl);
    }

    public void OnOpenRateUrl()
    {
        Application.OpenURL(Define._rateUrl);
    }

    public void OnSettings()
    {
        GameUIObject.Instance._startPanel.SetActive(false);
        GameUIObject.Instance._settingsPanel.SetActive(true);

        // Sprite 0 stands for sound on and sprite 1 for off; the icon is the button's first child.
        if (Static._isSoundOn)
        {
            GameUIObject.Instance._soundBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = GameUIObject.Instance._soundImage[0];
        }
        else
        {
            GameUIObject.Instance._soundBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = GameUIObject.Instance._soundImage[1];
        }
    }

    public void OnSoundOnOff()
    {
        Static._isSoundOn = !Static._isSoundOn;
        Static.SaveUserData();

        if (Static._isSoundOn)
        {
            // The listener volume mutes or restores all audio and follows the saved flag.
            AudioListener.volume = 1f;
            GameUIObject.Instance._soundBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = GameUIObject.Instance._soundImage[0];
        }
        else
        {
            AudioListener.volume = 0f;
            GameUIObject.Instance._soundBtn.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = GameUIObject.Instance._soundImage[1];
        }
    }

    public void OnShare()
    {
        // Captures the main camera at full screen size and shares it with the score inserted into
        // the share text.
        Texture2D capture = DGNative.Capture(Camera.main, Screen.width, Screen.height);
        DGNative.ShareImageNative(string.Format(Define._shareText, Static._score), capture);
        // The capture is written to the shared file by now, so its texture is released.
        Destroy(capture);
    }

    public void OnLeaderboard()
    {
        // When not signed in, it signs in first and shows the leaderboard only on success; failure
        // is just logged.
        if (Social.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(Define._leaderBoardId);
        }
        else
        {
            Debug.Log("Social not authenticated");
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Authenticated, checking achievements");
                    GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(Define._leaderBoardId);
                }
                else
                {
                    Debug.Log("Failed to authenticate");
                }
            });
        }
    }
}
