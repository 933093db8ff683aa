/*
 * Records a Collider2D and a delay, and stamps Time.time when the object is created.
 */
using UnityEngine;

///<sammary>
///ヒット処理データ
///</sammary>
public class HitData
{
    public Collider2D collider2D { get; private set; }
    public float delayTime { get; private set; }
    public float time { get; private set; }

    public HitData(Collider2D collider_, float delay_time)
    {
        collider2D = collider_;
        delayTime = delay_time;
        // Captured once, so time marks when this hit was recorded.
        time = Time.time;
    }
}
