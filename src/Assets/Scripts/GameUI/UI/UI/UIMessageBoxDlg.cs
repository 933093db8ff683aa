/*
 * Modal message box used in either a Yes/No or an OK layout. Each Enable overload shows the
 * dialog, stores the callbacks for its layout, clears the others and switches the matching buttons
 * on. Every button plays a click sound, runs its stored callback if one is set, then hides the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBoxDlg : UIDialogBase
{
    public enum Type
    {
        YESNO,
        OK
    }

    public Button yesButton;
    public Button noButton;
    public Button okButton;
    public Text titleText;
    public Text messageText;

    public Type type { get; protected set; }

    private System.Action _yesAction;
    private System.Action _noAction;
    private System.Action _okAction;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public virtual void OnYesBtnClick()
    {
        SoundManager.I.PlaySound("Button01");

        if (_yesAction != null)
            _yesAction();

        Enable(false);
    }

    public virtual void OnNoBtnClick()
    {
        SoundManager.I.PlaySound("Button01");

        if (_noAction != null)
            _noAction();

        Enable(false);
    }

    public virtual void OnOkBtnClick()
    {
        SoundManager.I.PlaySound("Button01");

        if (_okAction != null)
            _okAction();

        Enable(false);
    }

    /// <summary>
    /// Escape runs the OK callback, or failing that the No callback, so in Yes/No mode it acts as
    /// No and never triggers Yes.
    /// </summary>
    protected override void OnEscapeClick()
    {
        if (_okAction != null)
            _okAction();

        else if (_noAction != null)
            _noAction();

        Enable(false);
    }

    // Yes, No 버튼이 있는 메시지 보드로 생성.
    public virtual void Enable(string title_text, string message_text, System.Action yes_action, System.Action no_action)
    {
        Enable(true);

        _yesAction = yes_action;
        _noAction = no_action;
        // Clearing the OK callback matters because Escape checks it first; a leftover one from an
        // earlier OK box would otherwise run instead of No.
        _okAction = null;

        yesButton.gameObject.SetActive(true);
        noButton.gameObject.SetActive(true);
        okButton.gameObject.SetActive(false);

        titleText.text = title_text;
        messageText.text = message_text;
    }

    // Ok 버튼이 있는 메시지 보드로 생성.
    public virtual void Enable(string title_text, string message_text, System.Action ok_action)
    {
        Enable(true);

        _okAction = ok_action;
        _yesAction = null;
        _noAction = null;

        yesButton.gameObject.SetActive(false);
        noButton.gameObject.SetActive(false);
        okButton.gameObject.SetActive(true);

        titleText.text = title_text;
        messageText.text = message_text;
    }
}
