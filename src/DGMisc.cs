using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;

using UnityEngine;

public class DGMisc
{
    public static string EncodeBase64(string text)
    {
        byte[] conv = Encoding.UTF8.GetBytes(text);
        string result = Convert.ToBase64String(conv);

        return result;
    }

    public static string DecodeBase64(string text)
    {
        // Text that is not valid Base64 makes Convert throw FormatException, which DecryptXOR
        // passes on.
        byte[] conv = Convert.FromBase64String(text);
        string result = Encoding.UTF8.GetString(conv);

        return result;
    }

    public static string ByteToString(byte[] strByte)
    {
        return Encoding.Default.GetString(strByte);
    }

    public static byte[] StringToByte(string str)
    {
        return Encoding.UTF8.GetBytes(str);
    }

    public static byte[] hex2Byte(string hex)
    {
        // Only even positions are used, each reading two digits: "0AFF" gives {0x0A, 0xFF}. An odd
        // length makes the last Substring run past the end and throw.
        return Enumerable.Range(0, hex.Length).
            Where(x => x % 2 == 0).
                Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).
                    ToArray();
    }

    public static string byte2Hex(byte[] bytes)
    {
        // Null input yields an empty string; each byte becomes two uppercase digits, so {10, 255}
        // gives "0AFF".
        string value = string.Empty;

        if (bytes != null)
        {
            for (int i = 0; i < bytes.Length; ++i)
            {
                value += bytes[i].ToString("X2");
            }
        }
        return value;
    }

    #region convert
    public static string EncodeNonAsciiCharacters(string value)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in value)
        {
            if (c > 127)
            {
                // This character is too big for ASCII
                string encodedValue = "\\u" + ((int)c).ToString("x4");
                sb.Append(encodedValue);
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    public static string DecodeEncodedNonAsciiCharacters(string value)
    {
        return
            Regex.Replace(
                value,
                @"\\u(?<Value>[a-fA-F0-9]{4})",
                m =>
                {
                    // Hex digits of either case are accepted, so this reverses
                    // EncodeNonAsciiCharacters; other backslashes are left as they are.
                    return ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString();
                });
    }

    public static string ToOrdinal(int num)
    {
        if (num < 0)
        {
            // Negative numbers get no suffix, so -1 stays "-1".
            return num.ToString();
        }

        // 11 to 13 are checked by the last two digits before the last digit is: 112 gives 112th,
        // 121 gives 121st, 23 gives 23rd.
        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return string.Format("{0}th", num);
        }
        switch (num % 10)
        {
            case 1:
                return string.Format("{0}st", num);
            case 2:
                return string.Format("{0}nd", num);
            case 3:
                return string.Format("{0}rd", num);
            default:
                return string.Format("{0}th", num);
        }
    }

    public static string ToTimeString(int ss)
    {
        // 3725 seconds gives 1, 2 and 5, printed as 01:02:05; hours are not capped, so 100 hours
        // print three digits.
        int hour = ss / 60 / 60;
        int min = (ss % 3600) / 60;
        int sec = ss % 60;

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
    }
    #endregion

    #region String

    public static string ToNumberString(int num)
    {
        return num.ToString("#,##0");
    }

    #endregion

    #region Random

    // One generator for every call: generators made within the same tick would share a seed.
    private static readonly System.Random _random = new System.Random();

    /// <summary>
    /// 최대 숫자 6자리의 난수를 반환
    /// </summary>
    /// <returns></returns>
    public static int SafeRandom()
    {
        int seedA = _random.Next();
        int seedB = _random.Next();
        int value = _random.Next();

        // 우연히 시드랜덤이 같은 값이 나올 시 millisecond 추가 코드
        if (seedA == seedB)
        {
            value = _random.Next() + System.DateTime.Now.Millisecond;
        }

        return value % 1000000;
    }

    public static int RandomRange(int min, int max)
    {
        return _random.Next(min, max);
    }

    public static IList<T> ShuffleListObject<T>(IList<T> list)
    {
        // Swaps slot 0 with a random slot ten times per element; an empty list skips the loop.
        for (int index = 0; index < list.Count * 10; index++)
        {
            T value = list[0];
            int randomIdx = DGMisc.SafeRandom() % list.Count;

            list[0] = list[randomIdx];
            list[randomIdx] = value;
        }

        return list;
    }

    public static List<T> ShuffleList<T>(List<T> inputList)
    {
        var randomList = new List<T>();
        var usedIndexList = new List<int>();
        var randomIndex = 0;

        // Indices are drawn until each has been taken once, so repeated values in the input are
        // all kept; an empty list returns at once.
        while (randomList.Count != inputList.Count)
        {
            randomIndex = UnityEngine.Random.Range(0, inputList.Count);

            if (!usedIndexList.Contains(randomIndex))
            {
                usedIndexList.Add(randomIndex);
                randomList.Add(inputList[randomIndex]);
            }
        }

        return randomList;
    }

    public static void Shuffle<T>(T[] array)
    {
        int length = array.Length;

        while (length > 1)
        {
            // Fisher–Yates from the end: next falls in [0, old length), and the decrement makes
            // length the last unshuffled slot it is swapped with.
            int next = _random.Next(length--);

            T tmp = array[length];
            array[length] = array[next];
            array[next] = tmp;
       }
    }

    #endregion

    #region Facebook

    public static string GetFacebookPictureURL(string userid, FBPictureType type)
    {
        // The enum name becomes the type value, for example small.
        return string.Format("http://graph.facebook.com/{0}/picture?type={1}", userid, type.ToString());
    }

    public static string GetFacebookPictureURL(long userid, FBPictureType type)
    {
        return string.Format("http://graph.facebook.com/{0}/picture?type={1}", userid, type.ToString());
    }
    #endregion

    #region File

    /// <summary>
    /// 경로에 해당하는 파일 사이즈 확인
    /// </summary>
    /// <param name="path">파일 경로</param>
    /// <returns>파일 크기</returns>
    public static long GetFileSize(string _path)
    {
        long _value = 0;

        FileInfo fi = new FileInfo(_path);

        // A missing file reports size 0, the same as an empty file.
        if (false == fi.Exists) { return _value; }

        return fi.Length;
    }

    /// <summary>
    /// 경로에 해당하는 디렉토리 제거
    /// </summary>
    /// <param name="path">제거할 경로</param>
    public static void RemoveDirecotry(string _path)
    {
        DirectoryInfo di = new DirectoryInfo(_path);

        if (false == di.Exists) { return; }

        // The recursive flag removes all contents; a missing directory is a no-op.
        Directory.Delete(_path, true);
    }

    /// <summary>
    /// 경로에 해당하는 파일 제거
    /// </summary>
    /// <param name="path"></param>
    public static void RemoveFile(string _path)
    {
        FileInfo fi = new FileInfo(_path);

        if (false == fi.Exists) { return; }

        File.Delete(_path);
    }
    #endregion

    #region etc
    public static bool BetweenInt(int _target, int _min, int _max, bool _includeMin = true, bool _includeMax = true)
    {
        // Exclusive bounds are turned into inclusive ones: BetweenInt(5, 5, 10, false) moves min
        // to 6 and returns false.
        _min = _includeMin ? _min : _min + 1;
        _max = _includeMax ? _max : _max - 1;

        return _target >= _min && _target <= _max;
    }
    #endregion
}
