/*
 * Fills a tip panel for an index: image index_, title string 615 + index_, body string 619 +
 * index_, so index 2 uses 617 and 621.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITipWindow : MonoBehaviour
{
    public SingleImage tipImage;
    public UIStringTableText titleText;
    public UIStringTableText tipText;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetTip(int index_)
    {
        tipImage.SetImage(index_);
        titleText.SetString(615 + index_);
        tipText.SetString(619 + index_);
    }
}
