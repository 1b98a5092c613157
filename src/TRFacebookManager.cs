/*
 * Opens the Facebook feed dialog in a browser and unlocks an achievement. The component is shared:
 * it is found in the scene, or created on first access.
 */
using UnityEngine;

public class TRFacebookManager : MonoBehaviour {
	
	private static TRFacebookManager _instance;
	
	public static TRFacebookManager instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(TRFacebookManager)) as TRFacebookManager;
				if(_instance == null)
	            {
	                GameObject go = new GameObject("TRFacebookManager");
	                _instance = go.AddComponent<TRFacebookManager>();
	            }
			}
			return _instance;
		}
	}

	public void PostMessage(string message, string link, string picture){		
		// The achievement is unlocked once the URL is opened, because OpenURL reports nothing back
		// from the dialog.
		Application.OpenURL("https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&redirect_uri=http://game.example/redir_after_post&name="+message+"&picture="+ picture +"&link="+link);
		SocialManager.instance.UnlockAchievement ("com.melvifen.ACHIEVEMENT_08");
	}
}
