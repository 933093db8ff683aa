using UnityEngine;

// "Please wait" shown over the screen while a server request is waiting for its reply.
public class UIWaitMessage : MonoBehaviour
{
    public void Enable(bool enable_)
    {
        gameObject.SetActive(enable_);
    }
}
