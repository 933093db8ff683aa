/*
 * Shows one reward item as an icon instantiated under a slot, forwards pointer presses and
 * releases to callbacks, and can play a short pop-in scale animation. SetItem must run first,
 * because it creates the icon and stores both callbacks, and Update and AnimationPlay both work on
 * that icon. AnimationPlay shrinks the icon to half size and raises the flag. Update then steps
 * through three timed phases: it grows the icon past full size, dips slightly below it, settles at
 * 1 and then clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIItemRewardIcon: MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    public GameObject itemIconPrefab;
    public UIItemIcon itemIcon { get; private set; }
    public GameObject slot;

    System.Action<UIItemRewardIcon> _pointDownAction;
    System.Action<UIItemRewardIcon> _pointUpAction;

    /// <summary>
    /// _step picks the current phase and _stepTime is the seconds spent in it; SetStep zeroes the
    /// time whenever the phase changes.
    /// </summary>
    bool _isAnimation;
    int _step;
    float _stepTime;

    void Start() {

    }

    void Update() {
        if (_isAnimation == false) {
            return;
        }

        _stepTime += Time.deltaTime;

        switch (_step) {
            case 0: {
                    // Phase 0 runs for 0.3 s from 0.5 to 1.1; at 0.15 s the rate is 0.5, giving a
                    // scale of 0.8. Time past the end of a phase is dropped because SetStep zeroes
                    // the clock.
                    float rate = _stepTime / 0.3f;
                    if (rate < 1.0f) {
                        itemIcon.transform.localScale = Vector3.Lerp(new Vector3(0.5f, 0.5f, 1.0f), new Vector3(1.1f, 1.1f, 1.0f), rate);
                    } else {
                        itemIcon.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);
                        SetStep(1);
                    }
                }
                break;
            case 1: {
                    float rate = _stepTime / 0.1f;
                    if (rate < 1.0f) {
                        itemIcon.transform.localScale = Vector3.Lerp(new Vector3(1.1f, 1.1f, 1.0f), new Vector3(0.95f, 0.95f, 1.0f), rate);
                    } else {
                        itemIcon.transform.localScale = new Vector3(0.95f, 0.95f, 1.0f);
                        SetStep(2);
                    }
                }
                break;
            case 2: {
                    float rate = _stepTime / 0.1f;
                    if (rate < 1.0f) {
                        itemIcon.transform.localScale = Vector3.Lerp(new Vector3(0.95f, 0.95f, 1.0f), Vector3.one, rate);
                    } else {
                        itemIcon.transform.localScale = Vector3.one;
                        // Going back to step 0 with zero time leaves the component ready for the
                        // next AnimationPlay, which sets only the scale and the flag.
                        _isAnimation = false;
                        SetStep(0);
                    }
                }
                break;
        }
    }

    public void OnPointerDown(PointerEventData event_data) {
        if (_pointDownAction == null) {
            return;
        }

        _pointDownAction(this);
    }

    public void OnPointerUp(PointerEventData event_data) {
        if (_pointUpAction == null) {
            return;
        }

        _pointUpAction(this);
    }


    public void SetItem(int item_id, int count_, System.Action<UIItemRewardIcon> point_down_action, System.Action<UIItemRewardIcon> point_up_action) {
        GameObject item_icon_prefab_convert = GameObject.Instantiate(itemIconPrefab);
        RectTransform item_icon_rect_transform = item_icon_prefab_convert.GetComponent<RectTransform>();
        // SetParent keeps the world position by default, so the anchored position and scale are
        // reset to center the icon at its natural size in the slot.
        item_icon_rect_transform.SetParent(slot.transform);
        item_icon_rect_transform.anchoredPosition = Vector2.zero;
        item_icon_rect_transform.localScale = Vector3.one;

        itemIcon = item_icon_prefab_convert.GetComponent<UIItemIcon>();
        itemIcon.SetItem(item_id, 0, count_);

        _pointDownAction = point_down_action;
        _pointUpAction = point_up_action;
    }

    public void AnimationPlay() {
        itemIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        _isAnimation = true;
    }

    void SetStep(int step_) {
        _step = step_;
        _stepTime = 0.0f;
    }
}
