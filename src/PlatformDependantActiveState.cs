/*
 * Turns its GameObject on or off depending on whether the detected platform is in
 * availableOnPlatforms. Desktop platforms become their gamepad variant whenever any joystick name
 * is reported. Enabling one of these components refreshes every one under the same parent.
 */
using UnityEngine;

public class PlatformDependantActiveState : MonoBehaviour {
    public enum Platform {
        iOS = 0,
        Android = 1,
        WebPlayer = 2,
        TestEditor = 3,
        PC = 4,
        MAC = 5,
        PCGamepad = 6,
        MacGamepad = 7,
    }

    public Platform[] availableOnPlatforms;

    void Awake() {
        UpdateActiveState();
    }

    public void UpdateActiveState() {
        Platform platform;
        RuntimePlatform platf = Application.platform;
        if (platf == RuntimePlatform.WindowsPlayer ||
            platf == RuntimePlatform.LinuxPlayer ||
            platf == RuntimePlatform.MetroPlayerARM ||
            platf == RuntimePlatform.MetroPlayerX64 ||
            platf == RuntimePlatform.MetroPlayerX86 ||
            platf == RuntimePlatform.WindowsEditor) {
            // Any entry in the joystick list, even one with an empty name, counts as a gamepad.
            if (Input.GetJoystickNames().Length > 0) {
                platform = Platform.PCGamepad;
            } else {
                platform = Platform.PC;
            }
        } else if (Application.platform == RuntimePlatform.OSXPlayer ||
                  platf == RuntimePlatform.OSXEditor) {
            if (Input.GetJoystickNames().Length > 0) {
                platform = Platform.MacGamepad;
            } else {
                platform = Platform.MAC;
            }
        } else if (platf == RuntimePlatform.IPhonePlayer) {
            platform = Platform.iOS;
        } else if (platf == RuntimePlatform.Android) {
            platform = Platform.Android;
        } else {
            // Every other runtime is treated as TestEditor.
            platform = Platform.TestEditor;
        }

        bool found = false;
        // Any match activates the object, and duplicate entries are harmless.
        foreach (Platform platformOK in availableOnPlatforms) {
            if (platformOK == platform) {
                found = true;
            }
        }

        gameObject.SetActive(found);
    }

    void OnEnable() {
        if (transform.parent == null) {
            return;
        }
        // This includes inactive siblings and this component itself, so a change in gamepad state
        // is picked up by every member of the group.
        PlatformDependantActiveState[] siblings = transform.parent.GetComponentsInChildren<PlatformDependantActiveState>(true);
        foreach (PlatformDependantActiveState sibling in siblings) {
            sibling.UpdateActiveState();
        }
    }
}
