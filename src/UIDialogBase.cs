/*
 * Base for dialogs that open and close through an Animator, either by trigger or by jumping to the
 * end of a clip, with the clip set chosen by aniType. Enable(bool, bool) sets the enable flag and
 * plays ZoomIn/ZoomOut or VerticalSlideIn/VerticalSlideOut. It also records open dialogs by game
 * object name in Main.I.dlgLogDic. Subclasses hook the virtual start and end events.
 * DisableEndEvent deactivates the object, so IsActive stays true until a close has finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDialogBase : EscapeKeyProcess
{
    public enum AniType
    {
        ZOOM,
        VSLIDE,
    };
    public AniType aniType;
    public GameObject dialog;
    public BoxCollider2D backRect;
    protected RectTransform _rectTransform;
    protected Animator _animator;

    public bool enable { get; private set; }
    public bool isAnimation { get; private set; }

    protected virtual void Awake()
    {
        // The dialog child starts hidden whatever its saved state.
        dialog.SetActive(false);
        _rectTransform = GetComponent<RectTransform>();
        _animator = GetComponent<Animator>();

        // The back collider is 0.5 wider and taller than this rect, so 800x600 becomes
        // 800.5x600.5.
        backRect.size = new Vector2(_rectTransform.rect.width + 0.5f, _rectTransform.rect.height + 0.5f);
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public void Enable()
    {
        Enable(true);
    }

    public virtual void Enable(bool enable_)
    {
        Enable(enable_, false);
    }

    public virtual void Enable(bool enable_, bool direct_)
    {
        enable = enable_;

        if (enable)
        {
            gameObject.SetActive(true);

            // A direct change plays the clip at normalized time 1, its final frame, and runs both
            // start and end events at once, so isAnimation is never set.
            if (direct_)
            {
                if (aniType == AniType.ZOOM)
                {
                    _animator.Play("ZoomIn", 0, 1.0f);
                }
                else if (aniType == AniType.VSLIDE)
                {
                    _animator.Play("VerticalSlideIn", 0, 1.0f);
                }
                EnableStartEvent();
                EnableEndEvent();
            }
            else
            {
                if (aniType == AniType.ZOOM)
                {
                    _animator.SetTrigger("ZoomIn");
                }
                else if (aniType == AniType.VSLIDE)
                {
                    _animator.SetTrigger("VerticalSlideIn");
                }
                // On the animated path this class does not call the start and end events.
                // isAnimation stays true until EnableEndEvent or DisableEndEvent runs.
                isAnimation = true;
            }

            // Entries are keyed by name, so two dialogs whose game objects share a name share one
            // entry.
            if (!Main.I.dlgLogDic.ContainsKey(gameObject.name))
            {
                Main.I.dlgLogDic.Add(gameObject.name, true);
            }
        }
        else
        {
            if (direct_)
            {
                if (aniType == AniType.ZOOM)
                {
                    _animator.Play("ZoomOut", 0, 1.0f);
                }
                else if (aniType == AniType.VSLIDE)
                {
                    _animator.Play("VerticalSlideOut", 0, 1.0f);
                }
                DisableStartEvent();
                DisableEndEvent();
            }
            else
            {
                if (aniType == AniType.ZOOM)
                {
                    _animator.SetTrigger("ZoomOut");
                }
                else if (aniType == AniType.VSLIDE)
                {
                    _animator.SetTrigger("VerticalSlideOut");
                }
                isAnimation = true;
            }

            if (Main.I.dlgLogDic.ContainsKey(gameObject.name))
            {
                Main.I.dlgLogDic.Remove(gameObject.name);
            }
        }
    }

    protected override void OnEscapeClick()
    {
        Enable(false);
    }

    protected virtual void EnableStartEvent()
    {
    }

    protected virtual void EnableEndEvent()
    {
        isAnimation = false;
    }

    protected virtual void DisableStartEvent()
    {
    }

    protected virtual void DisableEndEvent()
    {
        isAnimation = false;
        gameObject.SetActive(false);
    }
}
