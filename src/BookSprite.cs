/*
 * On wake, sets the sprite's atlas to the chapter's cover or inside atlas, optionally resizes it
 * pixel-perfect, and ties the inherited lock update to pauses for asterisk-activable sprites.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class BookSprite : BookWidget
{
    public bool isOnCover = false;
    public bool resize = false;

    private UISprite _sprite;

    void Awake()
    {
        _sprite = GetComponent<UISprite>();
        UpdateSprite();
    }

    void UpdateSprite()
    {
        if (changeAtlasAtStart)
        {
            _sprite.atlas = isOnCover ? _chapter.atlasCover : _chapter.atlasInside;
        }

        // Runs after the atlas swap so the size comes from the sprite in the new atlas.
        if (resize)
        {
            _sprite.MakePixelPerfect();
        }

        if (isAsteriskActivable)
        {
            InitIndexAsterisk(_sprite);
            GameStateManager.OnPause += UpdateLockState;
        }
    }

    void OnDestroy()
    {
        if (isAsteriskActivable)
        {
            GameStateManager.OnPause -= UpdateLockState;
        }
    }
}
