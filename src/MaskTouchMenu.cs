/*
 * A component that holds only a private GameObject field and has no behaviour.
 */
using UnityEngine;

public class MaskTouchMenu : MonoBehaviour
{

	private GameObject _gameObject;
}
