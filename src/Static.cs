/*
 * Holds game state in static fields shared across scenes and persists part of it. SaveUserData
 * builds a JSON object from coins, best score, the two unlock lists, the selections and the
 * settings. It Base64-encodes and AES-encrypts that object and stores it in PlayerPrefs under
 * UserData, and LoadUserData undoes these steps in reverse order. Score, combo, throw count, game
 * count and wind are not saved.
 */
using System.Collections.Generic;
using SimpleJSON;
using DG.Tweening;
using UnityEngine;

public class Static
{
    public static bool _isNotFirstTime;

    public static int _score = 0;
    
    public static int _combo = 0;
    
    public static int _comboScore = 0;
    
    public static int _throwCount = 0;
    
    public static int _bestScore = 0;
    
    public static int _coin = 0;
    
    public static int _gameCount = 0;
    
    public static List<bool> _backList = new List<bool>();
    
    public static List<bool> _characterList = new List<bool>();
    
    public static int _selectedCharacter = 0;
    
    public static int _selectedBack = 0;
    
    public static bool _isEffectOn = true;
    
    public static bool _isSoundOn = true;
    
    public static bool _isRated = false;
    
    public static Vector2 _ballPos = new Vector2(-1.381f, -3.481f);
    
    public static GameType _gameType = GameType.None;
    
    /// <summary>
    /// Set once a goal scores; PostBottomScript skips scoring while it is true.
    /// </summary>
    public static bool _isSuccess = false;
    
    /// <summary>
    /// Wind strength from -3 to 3, chosen by PostBottomScript after each goal.
    /// </summary>
    public static int _wind = 0;

    public static void SaveUserData()
    {
        var obj = JSON.Parse("{}");

        obj["Coin"].AsInt = _coin;
        obj["BestScore"].AsInt = _bestScore;
        for (int i = 0; i < _characterList.Count; i++)
        {
            // Lists are written by index as JSON arrays, so saved positions match list indices.
            obj["CharacterList"][i].AsBool = _characterList[i];
        }
        
        for (int i = 0; i < _backList.Count; i++)
        {
            obj["BackList"][i].AsBool = _backList[i];
        }
        obj["SelectedCharacter"].AsInt = _selectedCharacter;
        obj["SelectedBack"].AsInt = _selectedBack;
        obj["IsSoundOn"].AsBool = _isSoundOn;
        obj["IsEffectOn"].AsBool = _isEffectOn;
        obj["IsRated"].AsBool = _isRated;
        obj["IsNotFirstTime"].AsBool = _isNotFirstTime;

        // Saving encodes and then encrypts, so LoadUserData must decrypt first and then decode.
        string encodeString = DGMisc.EncodeBase64(obj.ToString());
        encodeString = DGCipher.EncryptAES(encodeString);

        PlayerPrefs.SetString("UserData", encodeString);
        PlayerPrefs.Save();
    }

    public static void LoadUserData()
    {
        string loadString = PlayerPrefs.GetString("UserData", string.Empty);
        // With no saved string, every field keeps its current value.
        if (loadString != string.Empty)
        {
            loadString = DGCipher.DecryptAES(loadString);
            loadString = DGMisc.DecodeBase64(loadString);
            var obj = JSON.Parse(loadString);
            if (obj != null)
            {
                _coin = obj["Coin"].AsInt;
                _bestScore = obj["BestScore"].AsInt;
                // The loop starts at index 1, so element 0 of each list is never restored. It
                // assigns into the existing list, which must already hold at least as many entries
                // as were saved.
                for (int i = 1; i < obj["CharacterList"].Count; i++)
                {
                    _characterList[i] = obj["CharacterList"][i].AsBool;
                }
                for (int i = 1; i < obj["BackList"].Count; i++)
                {
                    _backList[i] = obj["BackList"][i].AsBool;
                }
                _selectedCharacter = obj["SelectedCharacter"].AsInt;
                _selectedBack = obj["SelectedBack"].AsInt;
                _isSoundOn = obj["IsSoundOn"].AsBool;
                _isEffectOn = obj["IsEffectOn"].AsBool;
                _isRated = obj["IsRated"].AsBool;
                _isNotFirstTime = obj["IsNotFirstTime"].AsBool;
            }
        }
    }
}
