/*
 * Shows a placeholder image chosen by slot type and toggles whether it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEmptyIcon : MonoBehaviour
{
    public SingleImage emptyIcon;

    public enum Type
    {
        HERO,
        ITEM,
        RUNE,
        RUNE_BRAVE,
        RUNE_DEFEND,
        RUNE_WISDOM,
        RUNE_KING,
    }

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
    }

    public void SetIcon(Type type_)
    {
        // The enum position is the image index, so RUNE passes 2 and reordering Type changes which
        // image appears.
        emptyIcon.SetImage((int)type_);
    }

    public void SetVisible(bool visible_)
    {
        emptyIcon.gameObject.SetActive(visible_);
    }
}
