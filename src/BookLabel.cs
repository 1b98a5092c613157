/*
 * Sets a label's font from its chapter's BookSetting by fontType when changeAtlasAtStart is on,
 * and for asterisk-activable labels ties the inherited lock-state update to every pause.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class BookLabel : BookWidget
{
    public enum FontType
    {
        Title,
        Content,
        Hand
    }

    public FontType fontType = FontType.Content;

    private UILabel _label;

    void Awake()
    {
        _label = GetComponent<UILabel>();
        if (changeAtlasAtStart)
        {
            UIFont font;

            switch (fontType)
            {
                case FontType.Title:
                    font = _chapter.fontTitle;
                    break;
                case FontType.Content:
                    font = _chapter.font;
                    break;
                case FontType.Hand:
                    font = _chapter.fontHand;
                    break;
                // Covers values outside the three named members, which fall back to the content
                // font.
                default:
                    font = _chapter.font;
                    break;
            }


            _label.font = font;
        }

        if (isAsteriskActivable)
        {
            // Must run before the first pause, since UpdateLockState writes to the widget stored
            // here.
            InitIndexAsterisk(_label);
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
