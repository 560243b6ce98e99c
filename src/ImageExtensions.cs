using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image helpers: SetAlpha changes only the alpha of the image's colour, keeping its tint.
/// </summary>
public static class ImageExtensions
{
    /// <summary>Sets the colour's alpha, clamped to 0..1; a missing image is ignored.</summary>
    public static void SetAlpha(this Image image, float alpha)
    {
        if (image == null)
        {
            return;
        }

        Color color = image.color;
        color.a = Mathf.Clamp01(alpha);
        image.color = color;
    }
}
