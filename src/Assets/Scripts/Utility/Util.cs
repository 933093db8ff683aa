using UnityEngine;

/// <summary>
/// The game's shared helpers: random numbers, the logical screen, layers, text size, digits, curves.
/// </summary>
public static class Util
{
    // The logical screen the scenes are laid out for (1280 x 720).
    public const float SCREEN_WIDTH = 1280f;

    // Screen pixels per logical unit.
    public static float X_RATIO
    {
        get { return Screen.width > 0 ? Screen.width / SCREEN_WIDTH : 1f; }
    }

    // A whole number from min to max, both included.
    public static int RandomMinMax(int min, int max)
    {
        return (min <= max) ? Random.Range(min, max + 1) : Random.Range(max, min + 1);
    }

    public static float RandomMinMax(float min, float max)
    {
        return Random.Range(min, max);
    }

    // A random percentage, 0 up to 100.
    public static float GetPercent()
    {
        return Random.Range(0f, 100f);
    }

    // A random non-negative number (callers take it modulo a count).
    public static int GetNumber()
    {
        return Random.Range(0, int.MaxValue);
    }

    public static float Round(float value, int digits)
    {
        return (float)System.Math.Round(value, digits);
    }

    // 0 to 1 and back once every period seconds (blinking).
    public static float T(float period)
    {
        float t = (Time.time % period) / period;
        return (t < 0.5f) ? (t * 2f) : (2f - t * 2f);
    }

    // Moves the object and its children that are on from_layer to to_layer.
    public static void SetLayerRecursively(GameObject root, int from_layer, int to_layer)
    {
        foreach (Transform t in root.GetComponentsInChildren<Transform>())
        {
            if (t.gameObject.layer == from_layer)
            {
                t.gameObject.layer = to_layer;
            }
        }
    }

    // The size a text takes on one line: half the font size per narrow letter, a full size per wide (CJK) letter.
    public static Vector2 GetStringSize(string text, Font font, int fontSize, FontStyle fontStyle)
    {
        float width = 0;
        for (int i = 0; i < text.Length; i++)
        {
            width += (text[i] >= 0x1100) ? fontSize : fontSize * 0.5f;
        }
        return new Vector2(width, fontSize);
    }

    // Number of decimal digits of a number (0 has one).
    public static int GetCipher(int number)
    {
        number = Mathf.Abs(number);
        int cipher = 1;
        while (number >= 10)
        {
            number /= 10;
            cipher++;
        }
        return cipher;
    }

    // The digit at position (1 = ones, 2 = tens, ...).
    public static int GetCipherNum(int number, int position)
    {
        number = Mathf.Abs(number);
        for (int i = 1; i < position; i++)
        {
            number /= 10;
        }
        return number % 10;
    }

    // Catmull-Rom curve through p1 (t = 0) and p2 (t = 1), bent by p0 and p3.
    public static Vector3 GetSplineCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
    }

    // The pixels of src scaled to width x height (nearest pixel).
    public static Color32[] ResizeTexture(Texture2D src, int width, int height)
    {
        Color32[] src_pixels = src.GetPixels32();
        Color32[] pixels = new Color32[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                pixels[y * width + x] = src_pixels[(y * src.height / height) * src.width + (x * src.width / width)];
            }
        }
        return pixels;
    }
}
