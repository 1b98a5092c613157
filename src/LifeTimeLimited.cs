/*
 * Destroys its GameObject _lifeTime seconds after Awake; later changes to _lifeTime have no
 * effect.
 */
using UnityEngine;

public class LifeTimeLimited : MonoBehaviour
{
    public float _lifeTime = 1f;

    void Awake()
    {
        Destroy(gameObject, _lifeTime);
    }
}
