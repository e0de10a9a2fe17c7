using UnityEngine;

public class DGDefine
{
}

public enum ImageType
{
    Image,
    Sprite2D,
}

/// <summary>
/// The names are the values of the picture address's type parameter.
/// </summary>
public enum FBPictureType
{
    /// <summary>
    /// Lowercase because the member name is sent as the value itself.
    /// </summary>
    small,
    normal,
    large,
    square,
}

public static class DGExtension
{
    public static RectTransform rectTransform(this Transform transform)
    {
        // Returns null when the transform is not a RectTransform.
        return transform as RectTransform;
    }
}
