/*
 * Declares string, texture and static flag fields for a button that requires an EventRaiserButton;
 * each of its handlers has an empty body.
 */
using UnityEngine;

[RequireComponent (typeof (EventRaiserButton))]

public class TwitterButton : MonoBehaviour
{
	private static bool _init = false;
	
	public string	_consumerKey;
	public string	_consumerSecret;
	public Texture	_twitPic;
	public string  	_postId;
	
	void Start ()
	{
	}

	void OnButtonClick ()
	{
	}
	
	void OnInit ()
	{
	}
	
	void OnLogin ()
	{
	}
	
	void OnPost()
	{
	}
}
