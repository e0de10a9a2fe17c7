/*
 * On launch, caps the screen's longer side at 1280 pixels and waits two seconds. It then starts
 * Google Play Games sign-in and loads the Game scene. Sign-in results are only logged, and the
 * scene load does not wait for them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class Intro : MonoBehaviour
{
    private IEnumerator Start()
    {
        // A 2560×1440 screen gives a rate of 0.5 and drops to 1280×720. Screens whose longer side
        // is 1280 or less keep their size, since their rate is 1 or more.
        float rate = 1280f / Mathf.Max(Screen.width, Screen.height);
        if(rate < 1f)
        {
            Screen.SetResolution((int)(Screen.width * rate), (int)(Screen.height * rate), false);
        }
        Debug.Log("Screen rate : " + rate);
        yield return new WaitForSeconds(2f);

        Init();

        NextScene();
    }

    private void Update()
    {
    }

    private void Init()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        // Enable debugging output (recommended)
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Success");
            }
            else
            {
                Debug.Log("Failed");
            }
            return;
        });

        // Activate makes Play Games the active Social platform, so this request also goes through
        // Play Games.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Authenticated, checking achievements");
            }
            else
            {
                Debug.Log("Failed to authenticate");
            }
        });
    }

    private void NextScene()
    {
        // The scene is loaded by name, so "Game" must be in the build's scene list.
        SceneManager.LoadScene("Game");
    }
}
