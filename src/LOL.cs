/*
 * While enabled, switches the sprite to sprite1, then to sprite2, every delay seconds, in a loop.
 * The timing uses wall-clock time and end-of-frame waits, so time scale does not affect it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UISprite))]
public class LOL : MonoBehaviour
{

    public string sprite1;
    public string sprite2;
    public float delay;
    private UISprite _sprite;

    void Awake()
    {
        _sprite = GetComponent<UISprite>();
    }

    void OnEnable()
    {
        // Started by name so that StopCoroutine("Switch") in OnDisable can stop it. Each enable
        // restarts from a full delay.
        StartCoroutine("Switch");
    }

    void OnDisable()
    {
        StopCoroutine("Switch");
    }

    IEnumerator Switch()
    {
        while (true)
        {
            System.DateTime timeToShowNextElement = System.DateTime.Now.AddSeconds(delay);
            while (System.DateTime.Now < timeToShowNextElement)
            {
                yield return new WaitForEndOfFrame();
            }
            _sprite.spriteName = sprite1;

            timeToShowNextElement = System.DateTime.Now.AddSeconds(delay);
            while (System.DateTime.Now < timeToShowNextElement)
            {
                yield return new WaitForEndOfFrame();
            }
            _sprite.spriteName = sprite2;
        }
    }
}
