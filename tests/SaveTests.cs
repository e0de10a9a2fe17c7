/*
 * Round-trips user progress from Static through the "UserData" PlayerPrefs string and checks that
 * an unreadable saved string throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveTests : Fixture
{
    [Fact]
    public void SavedProgressLoadsBackThroughThePrefsFile()
    {
        Static._characterList = new List<bool> { true, false, true, false };
        Static._backList = new List<bool> { true, true, false, false };
        Static._coin = 120;
        Static._bestScore = 42;
        Static._selectedCharacter = 2;
        Static._selectedBack = 1;
        Static._isSoundOn = false;
        Static.SaveUserData();
        // The stored string does not contain the key name in plain text.
        Assert.DoesNotContain("Coin", PlayerPrefs.GetString("UserData", ""));

        NewRun();
        // The lists are reset to all false before loading, so any true value below must come from
        // the saved string.
        Static._characterList = new List<bool> { false, false, false, false };
        Static._backList = new List<bool> { false, false, false, false };
        Static.LoadUserData();

        Assert.Equal(120, Static._coin);
        Assert.Equal(42, Static._bestScore);
        // The first character and the first back come back false, while every other saved flag
        // comes back as saved. The effect flag, never set here, loads as true.
        Assert.Equal(new[] { false, false, true, false }, Static._characterList);
        Assert.Equal(new[] { false, true, false, false }, Static._backList);
        Assert.Equal(2, Static._selectedCharacter);
        Assert.Equal(1, Static._selectedBack);
        Assert.False(Static._isSoundOn);
        Assert.True(Static._isEffectOn);
    }

    [Fact]
    public void ASavedStringThatIsNotValidFailsAsDecryptAESSays()
    {
        // The stored value is a short hex string that is not valid saved data.
        PlayerPrefs.SetString("UserData", "0badc0de");

        var error = Assert.Throws<ArgumentException>(() => Static.LoadUserData());

        Assert.StartsWith("text is not a valid string!(Decrypt)", error.Message);
    }
}
