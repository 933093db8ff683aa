/*
 * Shared static helpers: screen scaling against a 1280-wide layout, inclusive random ranges, a
 * triangle wave over time, digit extraction, a Catmull-Rom curve and nearest-neighbour texture
 * sampling.
 */
using UnityEngine;

public static class Util
{
    public const float SCREEN_WIDTH = 1280f;

    public static float X_RATIO
    {
        // A 1920-wide screen gives 1.5; a zero width gives 1.
        get { return Screen.width > 0 ? Screen.width / SCREEN_WIDTH : 1f; }
    }

    public static int RandomMinMax(int min, int max)
    {
        // Random.Range excludes the integer max, so one is added to make both ends inclusive;
        // swapped bounds also work, and (5, 3) yields 3 to 5.
        return (min <= max) ? Random.Range(min, max + 1) : Random.Range(max, min + 1);
    }

    public static float RandomMinMax(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static float GetPercent()
    {
        return Random.Range(0f, 100f);
    }

    public static int GetNumber()
    {
        return Random.Range(0, int.MaxValue);
    }

    public static float Round(float value, int digits)
    {
        return (float)System.Math.Round(value, digits);
    }

    public static float T(float period)
    {
        // Rises from 0 to 1 over the first half of each period and back to 0 over the second; with
        // period 2 at time 1.5, t is 0.75 and the result is 0.5.
        float t = (Time.time % period) / period;
        return (t < 0.5f) ? (t * 2f) : (2f - t * 2f);
    }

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

    public static Vector2 GetStringSize(string text, Font font, int fontSize, FontStyle fontStyle)
    {
        float width = 0;
        for (int i = 0; i < text.Length; i++)
        {
            // Characters from U+1100 up count as full width and all others as half, so "ab" at
            // size 20 is 20 wide.
            width += (text[i] >= 0x1100) ? fontSize : fontSize * 0.5f;
        }
        return new Vector2(width, fontSize);
    }

    public static int GetCipher(int number)
    {
        // Counts the decimal digits of the absolute value: -305 gives 3, and 0 gives 1.
        number = Mathf.Abs(number);
        int cipher = 1;
        while (number >= 10)
        {
            number /= 10;
            cipher++;
        }
        return cipher;
    }

    public static int GetCipherNum(int number, int position)
    {
        number = Mathf.Abs(number);
        // Position 1 is the ones digit: (1234, 2) gives 3.
        for (int i = 1; i < position; i++)
        {
            number /= 10;
        }
        return number % 10;
    }

    public static Vector3 GetSplineCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        // Returns p1 at t 0 and p2 at t 1.
        return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
    }

    public static Color32[] ResizeTexture(Texture2D src, int width, int height)
    {
        Color32[] src_pixels = src.GetPixels32();
        Color32[] pixels = new Color32[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Each target pixel takes the source pixel at the proportionally scaled
                // coordinates, with no filtering.
                pixels[y * width + x] = src_pixels[(y * src.height / height) * src.width + (x * src.width / width)];
            }
        }
        return pixels;
    }
}
