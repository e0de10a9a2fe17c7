/*
 * Wraps device queries and Android features: memory size, OS and locale, camera capture to a
 * texture, and share and email intents sent through Unity's Java bridge. The intent methods share
 * a static activity reference fetched from UnityPlayer on first use and reused afterwards. A
 * captured texture can be passed to ShareImageNative, which writes it as PNG and attaches the file
 * by URI. The locale and intent members call Android classes, so they need an Android player.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

public class DGNative
{
    /// <summary>
    /// Null until the first intent method runs, then reused as the target of startActivity.
    /// </summary>
    static AndroidJavaObject activity;

    public static bool IsLowMemory()
    {
        int size = SystemInfo.systemMemorySize; // RAM 용량

        // systemMemorySize is in megabytes, so devices reporting under 900 MB count as low memory.
        if (size < 900)
        {
            return true;
        }

        return false;
    }

    public static string OSVersion
    {
        get
        {
            return SystemInfo.operatingSystem; // OS 버전
        }
    }

    // UL
    public static string UserLocaleCountryCode
    {
        get
        {
            // Calls java.util.Locale.getDefault().getCountry() through JNI and returns the code as
            // Java gives it.
            AndroidJavaClass jc = new AndroidJavaClass("java.util.Locale");

            AndroidJavaObject locale = jc.CallStatic<AndroidJavaObject>("getDefault");
            string value = locale.Call<string>("getCountry");

            return value;
        }
    }

    // Capture
    public static Texture2D Capture(Camera camera, int width, int height)
    {
        // Renders at the requested size with a 24-bit depth buffer, independent of the screen
        // size.
        RenderTexture rt = new RenderTexture(width, height, 24);
        camera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        camera.Render();
        // ReadPixels copies from the active render texture, so it must be set between Render and
        // ReadPixels.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Target and active texture are reset before the render texture is destroyed, so the
        // camera draws to the screen again; the returned texture belongs to the caller.
        camera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);

        return screenShot;
    }

    // INTENT
    public static void ShareTextNative(string text)
    {
        // 안드로이드 네이티브 변수 선언  
        if (null == activity)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // 안드로이드의 Intent 선언  
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Call<AndroidJavaObject> is used because these Intent methods return the Intent itself.
        intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        // 보낼 텍스트
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        // text also serves as the chooser title.
        activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, text));
    }

    // INTENT IMAGE
    public static void ShareImageNative(string text, Texture2D texture)
    {
        // 안드로이드 네이티브 변수 선언
        if (null == activity)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }


        // 캡쳐 파일 제작  
        byte[] bytes = texture.EncodeToPNG();
        // A fixed file name, so each share overwrites the previous image.
        string path = Application.persistentDataPath + "/image.png";
        File.WriteAllBytes(path, bytes);

        // 안드로이드의 Intent 선언  
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        // 보낼 내용
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);

        // 캡쳐파일 넣어준다.  
        bool fileExist = fileObject.Call<bool>("exists");
        // The stream is attached only if the file exists; otherwise the share carries text alone.
        if (fileExist)
        {
            // Uri.fromFile makes a file URI for the image in persistent data.
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject));
        }

        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, text));
    }

    // EMAIL
    public static void PopEmailWindow(string subject, string body, string recipient)
    {
        // 안드로이드 네이티브 변수 선언
        if (null == activity)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // 안드로이드의 Intent 선언  
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setType", "message/rfc822");
        // EXTRA_EMAIL takes an array of addresses, so the single recipient is wrapped in one.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_EMAIL"), new string[] { recipient });
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        activity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Send email"));
    }
}
