/*
 * Enable shows or hides this GameObject.
 */
using UnityEngine;

public class UIWaitMessage : MonoBehaviour
{
    public void Enable(bool enable_)
    {
        gameObject.SetActive(enable_);
    }
}
