/*
 * Runs one web request at a time through Unity's WWW class and reports the result through
 * callbacks. ConnectWebData disposes any request in progress, marks the manager as connecting and
 * starts a coroutine that builds the request, waits for it and then calls on_success with the
 * response text or on_failure with the error text. While connecting, Update adds frame time and
 * raises error once maxConnectTime seconds pass, but it does not cancel the request, so callers
 * must poll error. DisconnectWebData disposes a request and resets the shared state.
 */
using UnityEngine;
using System.Collections;
using System;

public class WebManager : MonoBehaviour
{
    public static float maxConnectTime = 10f;

    public bool connect { get; private set; }
    public float connectTime { get; private set; }
    public bool error { get; private set; }

    public WWW www { get; private set; }

    // Use this for initialization
    void Start()
    {
        connect = false;
        connectTime = 0f;
        error = false;
        www = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (connect)
        {
            if (null != www)
            {
                // connectTime restarts at 0 in ConnectWebData, so with the default of 10, error
                // turns true on the first frame whose running total reaches 10 seconds.
                connectTime += Time.deltaTime;

                if (connectTime >= maxConnectTime)
                {
                    error = true;
                }
            }
            else
            {
                error = true;
            }
        }
    }

    public void ConnectWebData(string web_url, Action<string> on_success, Action<string> on_failure)
    {
        ConnectWebData(web_url, null, on_success, on_failure);
    }

    public void ConnectWebData(string web_url, WWWForm wwwForm, Action<string> on_success, Action<string> on_failure)
    {
        DisconnectWebData(www);
        connect = true;
        connectTime = 0f;
        StartCoroutine(_ConnectWebData(web_url, wwwForm, on_success, on_failure));
    }

    IEnumerator _ConnectWebData(string web_url, WWWForm wwwForm, Action<string> on_success, Action<string> on_failure)
    {
        WWW www = null;

        // A null form sends a plain request to web_url, and a form makes it a POST carrying those
        // fields.
        if (null == wwwForm)
        {
            www = new WWW(web_url);
        }
        else
        {
            www = new WWW(web_url, wwwForm);
        }
        this.www = www;
        error = false;
        yield return www;

        // A later ConnectWebData call replaces this.www before this request finishes, so this
        // older coroutine stops without calling either callback.
        if (www != this.www)
            yield break;

        if (null != www)
        {
            try
            {
                if (null != www.error)
                {
                    if (null != on_failure)
                        on_failure(www.error);
                }
                else
                {
                    if (null != on_success)
                        on_success(www.text);
                }
            }
            catch (Exception e)
            {
                // An exception thrown by on_success is also reported through on_failure, with
                // "Exception Error : " before its text.
                if (null != on_failure)
                    on_failure("Exception Error : " + e.ToString());
            }
            finally
            {
                DisconnectWebData(www);
            }
        }
        else
        {
            error = true;
        }
    }

    public void DisconnectWebData(WWW www_)
    {
        if (null != www_)
        {
            www_.Dispose();
        }

        www_ = null;
        connect = false;
        connectTime = 0f;
        error = false;
    }
}
