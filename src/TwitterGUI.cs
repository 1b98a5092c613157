/*
 * Drives a Twitter sharing popup. Awake wires the button listeners, builds a localized post text
 * around the current chapter's display name, caps the post input length and hides the object.
 * Opening hands a tweet intent URL, carrying the percent-encoded text, to the system and unlocks
 * an achievement. Login results and post failures swap panels through the SwitchPanel coroutine,
 * and the failure handlers also show the error text. Post success and closing deactivate the
 * object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

public class TwitterGUI : MonoBehaviour
{
    public string _twitterPost = "J'ai gagné le niveau gothic de TypeRider";

    public string _consumerKey;
    public string _consumerSecret;
    public UIPanelAlpha _loginPanel;
    public UIPanelAlpha _postPanel;
    public UILabel _errorLabel;

    public UIEventListener _errorButton;

     public UIEventListener _twitterButton;

    public UIEventListener _closeButton;

    public UIEventListener _loginButton;
    public UIEventListener _postButton;

    public UIInput _loginInput;
    public UIInput _passwordInput;

    public UIInput _postInput;

    public UIPanelAlpha _errorPanel;

    public float _timeForTransition = 0f;

    private UIPanelAlpha _currentPanel;

    public string _linkToPoster;

    /// <summary>
    /// Static, so it is shared by every instance and outlives this object.
    /// </summary>
    public static bool _previouslyLogIn = false;

    private string _twitterPostLoca = null;

    void Awake()
    {

        _loginButton.onClick += OnLogin;
        _postButton.onClick += OnPost;
        _closeButton.onClick += OnClose;
        _twitterButton.onClick += OnOpen;
        _errorButton.onClick += OnClose;

        // Without a current chapter the text stays null, so OnOpen encodes it to an empty string.
        if (LevelsManager.Instance.CurrentChapter != null)
        {           
            _twitterPostLoca = Localization.instance.Get("TWITTER_POST_BEFORE_CHAPTER") + " " + LevelsManager.Instance.CurrentChapter._displayName + " " + Localization.instance.Get("TWITTER_POST_AFTER_CHAPTER");
        }   

        _currentPanel = _loginPanel;

        // Keeps the typed text plus the link within 140 characters. For example, a 23-character
        // link leaves 117. _linkToPoster must be assigned before Awake.
        _postInput.maxChars = 140 - _linkToPoster.Length;

        _postInput.text = _twitterPostLoca;

        // The popup starts hidden. The listeners above are added only here, once per object.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
    }

    private void OnLoginSuccess()
    {
        _previouslyLogIn = true;

        StartCoroutine(SwitchPanel(_postPanel));
    }

    private void OnLoginSuccess(string message)
    {
        _previouslyLogIn = true;

        StartCoroutine(SwitchPanel(_postPanel));
    }

    private void OnLoginFail(string error)
    {
        StartCoroutine(SwitchPanel(_errorPanel));

        _errorLabel.text = error;
    }

    private void OnPostSuccess()
    {
        SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_08");

        OnClose(gameObject);
    }

    private void OnPostSuccess(object sender)
    {
        SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_08");

        OnClose(gameObject);
    }

    private void OnPostFail(string error)
    {
        StartCoroutine(SwitchPanel(_errorPanel));

        _errorLabel.text = error;
    }

    private void OnLogin(GameObject sender)
    {
       
    }

    private void OnPost(GameObject sender)
    {
    }

    private void OnPostTweet(bool success)
    {
        OnClose(gameObject);
    }

    static string UrlEncode(string value)
    {
        if (String.IsNullOrEmpty(value)) {
            return String.Empty;
        }
        value = Uri.EscapeDataString(value);
        // Makes escape hex uppercase, for example "%2f" becomes "%2F". The replacements below run
        // afterwards, so their own % signs are not escaped again.
        value = Regex.Replace(value, "(%[0-9a-f][0-9a-f])", c => c.Value.ToUpper());
        value = (value)
            .Replace("#", "%23")
            .Replace("(", "%28")
            .Replace(")", "%29")
            .Replace("$", "%24")
            .Replace("!", "%21")
            .Replace("*", "%2A")
            .Replace("'", "%27");
        // Puts the tilde back in literal form if EscapeDataString escaped it.
        value = value.Replace("%7E", "~");
        return value;
    }

    private void OnOpen(GameObject sender)
    {
        var url = "https://twitter.com/intent/tweet?text=" + UrlEncode(_twitterPostLoca);

        Application.OpenURL(url);

        SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_08");
    }

    private void OnClose(GameObject sender)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cross-fades over _timeForTransition seconds, half fading out and half fading in. It uses
    /// realtimeSinceStartup, so it keeps running when Time.timeScale is 0.
    /// </summary>
    IEnumerator SwitchPanel(UIPanelAlpha nextPanel)
    {
        float startTime = Time.realtimeSinceStartup;
        float currentTime = startTime;

        if(_currentPanel != null)
        {
            // sombing first
            while(currentTime - startTime < _timeForTransition * 0.5f)
            {
                // Alpha falls linearly but stays at least 0.05. With a 1 s transition, 0.25 s into
                // the 0.5 s half gives 1 - 0.5 = 0.5.
                _currentPanel.alpha = Mathf.Max(0.05f, 1f - ((currentTime - startTime)/ (_timeForTransition * 0.5f)));
                yield return new WaitForEndOfFrame();
                currentTime = Time.realtimeSinceStartup;
            }

            // disable the previous
            _currentPanel.gameObject.SetActive(false);
        }

        

        // Waits one frame between hiding the old panel and showing the new one.
        yield return new WaitForEndOfFrame();

        _currentPanel = nextPanel;
        _currentPanel.gameObject.SetActive(true);

        startTime = Time.realtimeSinceStartup;
        currentTime = startTime;
        if(_currentPanel != null)
        {
            while(currentTime - startTime < _timeForTransition * 0.5f)
            {
                // Alpha rises with elapsed time from a floor of 0.1. With a transition of 0 the
                // loop is skipped and the panel appears at once.
                _currentPanel.alpha = Mathf.Max(0.1f, (currentTime - startTime) / (_timeForTransition * 0.5f));
                yield return new WaitForEndOfFrame();
                currentTime = Time.realtimeSinceStartup;
            }

            // Forces full opacity, because the last loop frame can stop short of 1.
            _currentPanel.alpha = 1f;
        }
    }
}
