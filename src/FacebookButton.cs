/*
 * On click, unlocks an achievement and posts a message made of two localized strings around the
 * current chapter's display name. The post carries the link and a poster path built from the
 * chapter's name plus .jpg.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour 
{
	public const string POSTERS_URL = "media.example/data/Posters/";
	public const string MSG_FB_L12N_KEY_1 = "Facebook_Message_Before_Chapter_Name";
	public const string MSG_FB_L12N_KEY_2 = "Facebook_Message_After_Chapter_Name";
	
	public string link = "http://www.media.example/";

	void OnClick()
	{
		LevelsManager.ChapterInfo chapterInfo = LevelsManager.Instance.CurrentChapter;
        SocialManager.instance.UnlockAchievement("com.melvifen.ACHIEVEMENT_08");
        TRFacebookManager.instance.PostMessage(Localization.instance.Get(MSG_FB_L12N_KEY_1) + " " + chapterInfo._displayName
			+ " " + Localization.instance.Get(MSG_FB_L12N_KEY_2), link, POSTERS_URL + chapterInfo._name + ".jpg");
	}
}
