/*
 * Tracks one damage-over-time effect on a character: who applied it, its type, its particle
 * object, how long it lasts and the per-tick damage range and critical values. Update is polled
 * once per frame; it advances the elapsed time and returns true each time the tick interval from
 * the SKILL_ATK_DIVISION_TIME base value elapses, and the caller rolls and applies damage on those
 * frames. Once the elapsed time reaches durationTime, enable turns false and MonsterBase removes
 * the entry.
 */
using UnityEngine;

///<sammary>
///継続ダメージ情報
///</sammary>
public class DotAttackInfo
{
    public enum Type
    {
        NONE,       // なし
        BLEEDING,   // 出血（物理）
        ICE,        // 氷(魔法)
        FIRE,       // 炎(魔法)
        POISON,     // 毒(魔法)
        LIGHTNING,  // 雷(魔法)
    }

    public CharacterType characterType;
    public int characterId;
    public GameObject effectObject;            // 継続ダメージエフェクト
    public Type type;                          // 継続ダメージタイプ
    public float durationTime;                 // 継続時間
    public float valueMin;                     // 一定時間のダメージ値の最少
    public float valueMax;                     // 一定時間のダメージ値の最大
    public float critical;                     // クリティカル倍率
    public float criticalPercent;              // クリティカル確率

    private float _activeTime;                  // 起動時間
    private float _dotTime;                     // 継続ダメージ処理用計算値

    public bool enable { get; internal set; }

    public DotAttackInfo()
    {
        enable = true;
    }

    ///<sammary>
    ///アップデート
    ///一定時間ごとにtrue返す。
    ///</sammary>
    public bool Update()
    {
        if (enable == false)
            return false;

        _activeTime += Time.deltaTime;
        // The frame that reaches durationTime only disables the effect and reports no tick.
        if (_activeTime >= durationTime)
            enable = false;
        else
        {
            _dotTime += Time.deltaTime;
            // Subtracting the interval instead of zeroing keeps the leftover time: with a 0.5
            // interval and 0.3 s frames, ticks fire at 0.6 s (leftover 0.1) and 1.2 s. At most one
            // tick is reported per frame.
            if (_dotTime >= Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[0].value) // 継続ダメージの一定時間
            {
                // 被ダメ用のダメージ値初期化
                _dotTime -= Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[0].value;
                return true ;
            }
        }

        return false ;
    }

    ///<sammary>
    ///ボス用
    ///</sammary>
    public void RubResistance()
    {
        // Advances elapsed time by a fixed 0.1 whatever the frame time, shortening the effect
        // without firing a tick.
        _activeTime += 0.1f;

        if (_activeTime >= durationTime)
            enable = false;
    }

    public float GetProgress()
    {
        return _activeTime / durationTime;
    }
}
