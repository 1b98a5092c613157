/*
 * Checks the share and link buttons by capturing the log lines their clicks write and keeping the
 * addresses from the OpenURL lines. With a chapter playing, each button opens an address built
 * from the chapter's display name and its poster, and the sharing achievement is reported once.
 * With no chapter and no address set, only the tweet opens, with empty text. The Twitter panel is
 * built inactive with all its parts and is then activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharingTests
{
	[Fact]
	public void TheShareAndLinkButtonsOpenTheirAddressesForTheChapterAndSharingUnlocksOnce()
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		GameObject facebook = Host.Make<FacebookButton>("Facebook").gameObject;
		TwitterGUI twitter = Twitter();
		MailToButton mail = Host.Make<MailToButton>("Mail");
		OpenURLButton site = Host.Make<OpenURLButton>("Site");
		site.url = "http://www.media.example/";
		Engine.Step();
		List<string> told = new List<string>();
		// Every achievement reported from here on is collected, to show that four shares unlock it
		// only once.
		SocialManager.instance.AchievementUnlocked += told.Add;

		// The clicks run in this order, so opened lists Facebook, Twitter, mail and site.
		string[] opened = Opened(delegate
		{
			facebook.SendMessage("OnClick");
			twitter._twitterButton.SendMessage("OnClick");
			mail.SendMessage("OnClick");
			site.SendMessage("OnClick");
		});

		string chapter = LevelsManager.Instance.CurrentChapter._displayName;
		string tweet = "I finished the chapter " + chapter + " !";
		Assert.Equal(4, opened.Length);
		Assert.Equal("https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&redirect_uri=http://game.example/redir_after_post&name=I finished the chapter "
			+ chapter + " .&picture=media.example/data/Posters/00_ORIGINS.jpg&link=http://www.media.example/", opened[0]);
		// The tweet text is percent-encoded, with "!" encoded as well.
		Assert.Equal("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(tweet).Replace("!", "%21"), opened[1]);
		Assert.Equal(tweet, twitter._postInput.text);
		// The message may use 140 characters less the length of the poster link.
		Assert.Equal(140 - twitter._linkToPoster.Length, twitter._postInput.maxChars);
		// The mail body is the encoded sentence followed by the poster link.
		Assert.StartsWith("mailto:?subject=&body=I%20finished%20the%20chapter%20", opened[2]);
		Assert.EndsWith("%20.%20http://posters.example/data/Posters/00_ORIGINS.jpg", opened[2]);
		Assert.Equal(site.url, opened[3]);
		Assert.Equal(new[] { "com.melvifen.ACHIEVEMENT_08" }, told);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void WithoutAChapterOrAnAddressNothingOpensButAnEmptyTweet()
	{
		Host.Boot();
		TwitterGUI twitter = Twitter();
		MailToButton mail = Host.Make<MailToButton>("Mail");
		OpenURLButton site = Host.Make<OpenURLButton>("Site");
		Engine.Step();

		string[] opened = Opened(delegate
		{
			twitter._twitterButton.SendMessage("OnClick");
			mail.SendMessage("OnClick");
			site.SendMessage("OnClick");
		});

		// The tweet still opens, with empty text, while mail and site open nothing.
		Assert.Equal(new[] { "https://twitter.com/intent/tweet?text=" }, opened);
		Assert.Equal("", twitter._postInput.text);
		Assert.Empty(Engine.exceptions);
	}

	static string[] Opened(Action act)
	{
		// Keeps the lines starting with "OpenURL: " and drops those 9 characters, leaving the
		// address.
		return ProgressScene.Log(act).Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9)).ToArray();
	}

	/// <summary>
	/// The Twitter panel with its parts, and the button outside it that opens it.
	/// </summary>
	static TwitterGUI Twitter()
	{
		// Made inactive so its parts are set before it wakes.
		TwitterGUI twitter = Host.Make<TwitterGUI>("Twitter", false);
		GameObject go = twitter.gameObject;
		twitter._loginPanel = ProgressScene.Child<UIPanelAlpha>(go, "Login");
		twitter._postPanel = ProgressScene.Child<UIPanelAlpha>(go, "Post");
		twitter._errorPanel = ProgressScene.Child<UIPanelAlpha>(go, "Error");
		twitter._errorLabel = ProgressScene.Child<UILabel>(go, "ErrorText");
		twitter._errorButton = ProgressScene.Child<UIEventListener>(go, "ErrorOk");
		twitter._closeButton = ProgressScene.Child<UIEventListener>(go, "Close");
		twitter._loginButton = ProgressScene.Child<UIEventListener>(go, "LogIn");
		twitter._postButton = ProgressScene.Child<UIEventListener>(go, "Send");
		twitter._postInput = ProgressScene.Child<UIInput>(go, "Message");
		twitter._linkToPoster = "http://posters.example/data/Posters/00_ORIGINS.jpg";
		twitter._twitterButton = Host.Make<UIEventListener>("TwitterButton");
		go.SetActive(true);
		return twitter;
	}
}
