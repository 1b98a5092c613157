/*
 * Receives the click message and does nothing in response.
 */
using UnityEngine;

public class BulkyButton : MonoBehaviour {

    private void OnClick()
    {
    }
}
