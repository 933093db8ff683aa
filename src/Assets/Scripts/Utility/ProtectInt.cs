/*
 * Keeps an int as _value and as a bitwise complement offset by a random base. Every read checks
 * that the two copies agree. On a mismatch it logs both values and returns 0.
 */
using UnityEngine;

///<sammary>
///int型変数の保護クラス（通常のint型変数の使用を前提とした設計になっているのでこちらを使お）
///</sammary>
public class ProtectInt
{
    private int _value;
    private int _baseValue;
    private int _tempValue;

    public int value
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

    public ProtectInt()
    {
        _baseValue = Random.Range(1000, 10000);

        value = 0;
    }

    public ProtectInt(string log_name)
    {
        _baseValue = Random.Range(1000, 10000);

        value = 0;
        logName = log_name;
    }

    private void SetValue(int value_)
    {
        _value = value_;

        // For example, with 7 and base 5000 this stores 5000 + ~7 = 4992.
        _tempValue = _baseValue + ~value_;
    }

    private int GetValue()
    {
        // For the example, 4992 - 5000 = -8, and then ~-8 gives back 7.
        int calcValue = _tempValue - _baseValue;
        calcValue = ~calcValue;

        // The check fails if either stored copy changes without going through SetValue.
        if (_value != calcValue)
        {
            Main.I.hackingLog = logName + " : " + calcValue + " -> " + _value;
            return 0;
        }

        return _value;
    }
}
