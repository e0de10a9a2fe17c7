/*
 * Provides one shared audio player, found lazily. Each On method plays one or two of its assigned
 * AudioSource fields.
 */
using UnityEngine;

public class SoundResources : MonoBehaviour
{
    public AudioSource _throw;
    public AudioSource _bounce;
    public AudioSource _goal;
    public AudioSource _clean;
    public AudioSource _yeah;
    public AudioSource _button;
    public AudioSource _gameover;
    public AudioSource _coin;
    public AudioSource _ayeahyeah;
    public AudioSource _cheers;
    public AudioSource _goaleffect;
    
    static SoundResources _instance;
    
    /// <summary>
    /// Uses the first SoundResources found in the scene. Failing that, it creates a GameObject
    /// named Sound and keeps it across scene loads, though that new component has no sources
    /// assigned.
    /// </summary>
    public static SoundResources Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(SoundResources)) as SoundResources;
                if (!_instance)
                {
                    _instance = new GameObject("Sound").AddComponent (typeof(SoundResources)) as SoundResources;
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }
    
    public void OnBounceEffect()
    {
        _bounce.Play();
    }
    
    public void OnGoal()
    {
        _goal.Play();
    }
    
    public void OnCoinEffect()
    {
        _coin.Play();
    }
    
    /// <summary>
    /// Plays two sources together, layering the clean sound with _yeah.
    /// </summary>
    public void OnCleanEffect()
    {
        _clean.Play();
        _yeah.Play();
    }
    
    public void OnShootEffect()
    {
        _throw.Play();
    }

    public void OnButtonEffect()
    {
        _button.Play();
    }

    public void OnGameOverEffect()
    {
        _gameover.Play();
    }

    public void OnAYeahYeah()
    {
        _ayeahyeah.Play();
    }

    public void OnCheers()
    {
        _cheers.Play();
    }

    public void OnGoalEffect()
    {
        _goaleffect.Play();
    }
}
