/*
 * Starts social sign-in when the local user is not authenticated; otherwise opens the platform's
 * achievements screen.
 */
using UnityEngine;

public class SocialButton : MonoBehaviour
{
    void OnClick()
    {
        if (!Social.localUser.authenticated)
        {
            SocialManager.instance.Authentication();
        }
        else
        {
            ShowAchievements();
        }
    }

    private void ShowAchievements(bool success = true)
    {
        if (success)
        {
            Social.ShowAchievementsUI();
        }
    }
}
