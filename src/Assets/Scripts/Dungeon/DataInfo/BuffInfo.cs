/*
 * Describes one timed buff. Each Update call adds the frame time, and enable turns false once
 * durationTime is reached.
 */
using UnityEngine;

///<sammary>
///バフ情報
///</sammary>
public class BuffInfo
{
    public enum Type
    {
        NONE,       // なし       
        ATK_UP,     // 攻撃力上昇       
        DEF_UP,     // 防御力上昇
        INVINCIBLE, // 無敵 
    }

    public GameObject effectObject;            // 効果エフェクト
    public Type type;                          // 効果タイプ
    public float durationTime;                 // 効果時間
    public float value;                        // 関わる倍率

    private float _activeTime;                  // 起動時間

    /// <summary>
    /// Set to true at construction. After it turns false, Update no longer advances the timer.
    /// </summary>
    public bool enable { get; internal set; }

    public BuffInfo()
    {
        enable = true;
    }

    public void Update()
    {
        if (enable == false)
            return;

        _activeTime += Time.deltaTime;
        // With durationTime 0 or less, the first Update already disables the buff.
        if (_activeTime >= durationTime)
            enable = false;
    }
}
