/*
 * Resets save data and settings, destroys root GameObjects without a Steamworks component,
 * restores normal time scale, notifies OnReboot listeners and reloads the first scene.
 */
using UnityEngine;

public class RebootButton : MonoBehaviour
{
    public delegate void OnRebootHandler();

    public static event OnRebootHandler OnReboot;
    
    private void OnClick()
    {
        Savegame.Instance.Reboot();
        Settings.instance.Reboot();
        GameObject[] allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        KeyboardManager._lockBookNavigation = false;
        foreach (GameObject gameObject in allGameObjects)
        {
            // Destroying a root also destroys its children, so only roots are checked.
            if ((gameObject.GetComponent<Steamworks>() == null) && (gameObject.transform.parent == null))
                Destroy(gameObject);
        }
        Time.timeScale = 1f;
        if (OnReboot != null)
            OnReboot();
        Application.LoadLevel(0);
    }
}
