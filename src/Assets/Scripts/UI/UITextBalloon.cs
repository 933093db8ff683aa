/*
 * Shows a speech balloon that follows the leader on screen. Enable sets the message, hides the
 * background and tail, and resets the size. The next Update sizes the background to the text's
 * preferred size plus 30 px of padding, with a minimum of 200 × 100, and then shows it. Every
 * frame repositions the balloon, and a positive active time hides it once that many seconds have
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextBalloon : MonoBehaviour
{
    public Image bg;
    public Image tail;
    public Text balloonText;
    protected float _width;
    protected float _height;
    protected float _activeTime;
    protected float _currentTime;
    protected bool _correction;
    public enum Type
    {
        NONE,
        SERVER,
        HP_15,
        VICTORY,
        LOSE,
        CUSTOM,
    };

    private void Start()
    {
    }

    private void Update()
    {
        if (_correction == false)
        {
            // Measured once after Enable: a preferred width of 120 gives 200, and one of 300 gives
            // 330.
            if (_width == 0)
            {
                _width = Mathf.Max(200f, balloonText.preferredWidth + 30);
            }

            if (_height == 0)
            {
                _height = Mathf.Max(100f, balloonText.preferredHeight + 30);
            }

            bg.rectTransform.sizeDelta = new Vector2(_width, _height);
            bg.gameObject.SetActive(true);
            tail.gameObject.SetActive(true);

            _correction = true;
        }

        SetPosition();

        // An active time of zero or less keeps the balloon up until Enable(false) is called.
        if (_activeTime > 0f)
        {
            _currentTime += Time.deltaTime;
            if (_currentTime >= _activeTime)
            {
                Enable(false);
            }
        }
    }

    private void SetPosition()
    {
        GameObject go = GameManager.I.userData.leader.gameObject;
        if (go == null)
        {
            return;
        }

        Vector3 position;
        // Places the balloon from the leader's position relative to the camera, using fixed
        // offsets of 640 and 360, and raises it 60 units.
        position.x = go.transform.position.x - (Camera.main.transform.position.x - 640f);
        position.y = go.transform.position.y - (Camera.main.transform.position.y - 360f) + 60f;
        position.z = transform.position.z;
       
        transform.position = position;
    }
    
    private string GetMessage(Type type_)
    {
        string message = string.Empty;

        if (type_ == Type.SERVER)
        {
            // Server mentions are used when any exist; otherwise one of five string ids starting
            // at 500000 is chosen.
            if (Main.I.leaderMentList.list.Count > 0)
            {
                int index = Util.GetNumber() % Main.I.leaderMentList.list.Count;
                message = Main.I.leaderMentList.list[index];
            }
            else
            {
                int stringId = 500000 + Util.GetNumber() % 5;
                message = Main.I.stringTable.dic[stringId].text;
            }
        }
        else if (type_ == Type.HP_15)
        {
            int stringId = 503000 + Util.GetNumber() % 5;
            message = Main.I.stringTable.dic[stringId].text;
        }
        else if (type_ == Type.VICTORY)
        {
            int stringId = 511000 + Util.GetNumber() % 8;
            message = Main.I.stringTable.dic[stringId].text;
        }
        else if (type_ == Type.LOSE)
        {
            int stringId = 512000 + Util.GetNumber() % 8;
            message = Main.I.stringTable.dic[stringId].text;
        }

        // NONE and CUSTOM return an empty string; custom text comes through the string overload.
        return message;
    }

    public void Enable(bool enable_)
    {
        Enable(enable_, string.Empty, 0f);
    }

    public void Enable(bool enable_, Type type_, float active_time)
    {
        Enable(enable_, GetMessage(type_), active_time);
    }

    public void Enable(bool enable_, string message_, float active_time)
    {
        // Disabling only deactivates the object; the state is reset on the next enable.
        gameObject.SetActive(enable_);

        if (enable_)
        {
            bg.gameObject.SetActive(false);
            tail.gameObject.SetActive(false);

            _width = 0;
            _height = 0;

            _activeTime = active_time;
            _currentTime = 0f;
            _correction = false;

            balloonText.text = message_;

            SetPosition();
        }
    }
}
