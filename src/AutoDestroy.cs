/*
 * Destroys its GameObject once _autoDestroy seconds of scaled game time have passed.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float _autoDestroy = 1.0f;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(_autoDestroy);
        Destroy(gameObject);
    }
}
