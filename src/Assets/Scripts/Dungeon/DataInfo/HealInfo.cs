/*
 * Tracks one heal-over-time effect and the effect objects it uses; Update is polled each frame and
 * returns true on every heal tick, with the third entry of the SKILL_ATK_DIVISION_TIME base value
 * as the interval. Unlike DotAttackInfo, the frame that reaches durationTime also returns true,
 * after turning enable off.
 */
using System.Collections.Generic;
using UnityEngine;

///<sammary>
///継続回復情報
///</sammary>
public class HealInfo
{
    public float durationTime;                  // 効果時間       
    public float value;                         // 回復率
    public float critical;                      // クリティカル倍率
    public float criticalPercent;               // クリティカル確率

    public List<GameObject> effectObjectList = new List<GameObject>();  // 使っている継続回復エフェクトオブジェクトのリスト

    private float _activeTime;                  // 起動時間
    private float _healTime;                    // 継続回復処理用計算値

    public bool enable { get; internal set; }

    public HealInfo()
    {
        enable = true;
    }

    ///<sammary>
    ///更新
    ///</sammary>
    public bool Update()
    {
        if (enable == false)
            return false;

        _activeTime += Time.deltaTime;
        if (_activeTime >= durationTime)
        {
            enable = false;
            return true;
        }

        _healTime += Time.deltaTime;
        if (_healTime >= Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[2].value) // 継続回復の一定時間
        {          
            // Carries the remainder over into the next interval instead of dropping it.
            _healTime -= Main.I.baseValueTable.dic[(int)BaseValueTable.Type.SKILL_ATK_DIVISION_TIME].value[2].value;
            return true;
        }

        return false;
    }
}
