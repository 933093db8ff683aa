/*
 * Describes one timed stun. The timer advances by frame time in Update, by a fixed step in
 * RubResistance, and restarts in ResetDurationTime.
 */
using UnityEngine;

///<sammary>
///気絶情報
///</sammary>
public class StunInfo
{
    public enum Type
    {
        NONE,       // なし
        NORMAL,     // 普通
        FROST,      // 氷
        ELECTRO,    // 電撃
    }

    public int characterId;
    public GameObject effectObject;            // 気絶エフェクト
    public Type type;                          // 気絶タイプ
    public float durationTime;                 // 気絶時間

    private float _activeTime;                  // 起動時間

    public bool enable { get; internal set; }

    public StunInfo()
    {
        enable = true;
    }

    public void Update()
    {
        if (enable == false)
            return;

        _activeTime += Time.deltaTime;
        if (_activeTime >= durationTime)
            enable = false;
    }

    /// <summary>
    /// Sets a new duration and clears elapsed time, but leaves enable as it is.
    /// </summary>
    public void ResetDurationTime(float duration_time)
    {
        durationTime = duration_time;
        _activeTime = 0;
    }

    ///<sammary>
    ///ボス用
    ///</sammary>
    public void RubResistance()
    {
        // Adds a fixed 0.1 per call regardless of frame time. It does not check enable, so elapsed
        // time can pass durationTime.
        _activeTime += 0.1f;

        if (_activeTime >= durationTime)
            enable = false;
    }

    public float GetProgress()
    {
        // Elapsed time over duration, e.g. 0.5 of 2 gives 0.25. A zero durationTime gives infinity
        // or NaN.
        return _activeTime / durationTime;
    }
}
