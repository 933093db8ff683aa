/*
 * Holds a touch position and a Collider2D, both set once in the constructor and read-only
 * afterwards.
 */
using UnityEngine;

///<sammary>
///タッチ情報
///</sammary>
public class TouchInfo
{
    public Vector3 position { get; private set; }       // 座標
    public Collider2D collider { get; private set; }    // coliider

    public TouchInfo(Vector3 pos_, Collider2D collider_)
    {
        position = pos_;
        collider = collider_;
    }
}
