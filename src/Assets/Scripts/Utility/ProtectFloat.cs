/*
 * Stores a float twice: as plain _value, and as an integer part offset by a random base plus a
 * separate fraction. Reads rebuild the value from the second copy. If it differs from _value, the
 * read logs the mismatch and returns 0.
 */
using UnityEngine;

///<sammary>
///float型変数の保護クラス（通常のfloat型変数の使用を前提とした設計になっているのでこちらを使お）
///</sammary>
public class ProtectFloat
{
    private float _value;
    private int _baseValue;
    private int _intValue;
    private float _floatValue;

    public float value
    {
        get
        {
            return GetValue();
        }
        set
        {
            SetValue(value);
        }
    }

    /// <summary>
    /// ハッキングされた時の記録用ログ
    /// </summary>
    public string logName { get; private set; }

    public ProtectFloat()
    {
        // The upper bound of Random.Range for ints is exclusive, so the base is in 1000 to 9999.
        _baseValue = Random.Range(1000, 10000);

        value = 0;
    }

    public ProtectFloat(string log_name)
    {
        _baseValue = Random.Range(1000, 10000);

        value = 0;
        logName = log_name;
    }

    private void SetValue(float value_)
    {
        _value = value_;

        _intValue = (int)value_;
        _floatValue = value_ - _intValue;//浮動小数点の扱いがおかしい為、intで　分けて計算し後に足す

        // For example, with 3.25 and base 2000 this stores 2000 + ~3 = 1996 and fraction 0.25.
        _intValue = _baseValue + ~_intValue;

    }
    private float GetValue()
    {
        int intValue = _intValue - _baseValue;

        // For the example, 1996 - 2000 = -4 and ~-4 = 3, and adding 0.25 gives back 3.25.
        float calcValue = ~intValue + _floatValue;

        if (_value != calcValue)
        {
            Main.I.hackingLog = logName + " : " + calcValue + " -> " + _value;
            return 0;
        }

        return _value;
    }
}
