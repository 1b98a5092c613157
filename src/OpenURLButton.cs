/*
 * Opens url through Application.OpenURL when OnClick runs, doing nothing if url is null or empty.
 */
using UnityEngine;

public class OpenURLButton : MonoBehaviour 
{

    public string url;
    public string windowTitle;


    private void OnClick()
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

}
