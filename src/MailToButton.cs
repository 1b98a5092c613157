/*
 * Opens a mailto link about the current chapter when the attached UIEventListener is clicked. The
 * body joins two localized strings around the chapter's display name, followed by a poster link
 * built from the chapter's _name plus ".jpg". The whole mailto string is URI-escaped and handed to
 * Application.OpenURL; nothing happens when no chapter is current.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIEventListener))]
public class MailToButton : MonoBehaviour
{
	public string _object;

	private UIEventListener _mailToEvent;

    public const string POSTERS_URL = "http://posters.example/data/Posters/";
    public const string MSG_FB_L12N_KEY_1 = "Facebook_Message_Before_Chapter_Name";
    public const string MSG_FB_L12N_KEY_2 = "Facebook_Message_After_Chapter_Name";

	// Use this for initialization
	void Start ()
    {
		// Cleared in Start, so the subject is empty unless it is set afterwards.
		_object = string.Empty;
        _mailToEvent = GetComponent<UIEventListener>();
        _mailToEvent.onClick += OnMailTo;
	}

    void OnMailTo(GameObject sender)
    {
        LevelsManager.ChapterInfo chapter = LevelsManager.Instance.CurrentChapter;
        if (chapter != null)
        {
            string body = Localization.instance.Get(MSG_FB_L12N_KEY_1) + " " + chapter._displayName + " " + Localization.instance.Get(MSG_FB_L12N_KEY_2) + " " + POSTERS_URL + chapter._name + ".jpg";
            string mailto = Uri.EscapeUriString("mailto:?subject=" + _object + "&body=" + body);
            Application.OpenURL(mailto);
        }
    }
}
