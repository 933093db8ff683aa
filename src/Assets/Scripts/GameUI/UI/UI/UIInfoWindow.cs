/*
 * A small message popup placed at the given local position; Enable(false) or the close button just
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInfoWindow : MonoBehaviour
{
    public Text messageText;

    public void Enable(bool enable_, string message_, float x_, float y_)
    {
        gameObject.SetActive(enable_);
        if (enable_)
        {
            messageText.text = message_;
            transform.localPosition = new Vector3(x_, y_, 0);
        }
    }

    public void OnCloseBtnClick()
    {
        gameObject.SetActive(false);
    }
}
