/*
 * Shows a tutorial message box that pages through one or more texts on each press of its next
 * button. After the last text it hides itself and passes the stored next step to the close
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialMessage : MonoBehaviour
{
	public Text messageText;

	private string[] _messages;
	private int _index;
	private System.Action<int> _onClose;
	private int _nextStep;

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	public void Enable(bool enable_, string message_, System.Action<int> on_close, int next_step)
	{
		Enable(enable_, new string[] { message_ }, on_close, next_step);
	}

	public void Enable(bool enable_, string[] messages_, System.Action<int> on_close, int next_step)
	{
		gameObject.SetActive(enable_);
		_messages = messages_;
		_index = 0;
		_onClose = on_close;
		_nextStep = next_step;
		if (enable_)
		{
			// Enabling needs at least one message, since the first is shown immediately.
			messageText.text = _messages[0];
		}
	}

	public void OnNextBtnClick()
	{
		_index++;
		if (_index < _messages.Length)
		{
			messageText.text = _messages[_index];
			return;
		}

		gameObject.SetActive(false);
		if (_onClose != null)
		{
			_onClose(_nextStep);
		}
	}
}
