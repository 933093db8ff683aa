/*
 * Places two child effects on either side of the parent.
 */
using UnityEngine;

/// <summary>
/// 電気エフェクトのモンスター気絶時のエフェクト用
/// </summary>
public class ElectroStunEffect : MonoBehaviour
{
    public GameObject electroLeft;
    public GameObject electroRight;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetSize(float size_)
    {
        // The two objects end up size_ apart and centred on the parent, e.g. size 2 puts them at x
        // -1 and 1.
        electroLeft.transform.localPosition = new Vector3(-size_ / 2, 0, 0);
        electroRight.transform.localPosition = new Vector3(size_ / 2, 0, 0);
    }
}
