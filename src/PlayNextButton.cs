/*
 * Turns a click on the attached EventRaiserButton into a one-time transition: it fades the button
 * out, shows a localized loading label, then loads the "Valley" chapter when the fade tween
 * finishes.
 */
using UnityEngine;

[RequireComponent(typeof(EventRaiserButton))]
public class PlayNextButton : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one exposed.
    /// </summary>
    public static PlayNextButton instance { get; private set;}

    private bool _alreadyClicked;
    public UILabel label;
    public TweenAlpha alpha;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        EventRaiserButton newGameButton = GetComponent<EventRaiserButton>();

        if (newGameButton != null)
        {
            newGameButton.OnClickEvent += OnClick;
        }
    }

    public void OnClick()
    {
        // Ignores repeated clicks so the fade and chapter load start only once.
        if (_alreadyClicked)
        {
            return;
        }

        _alreadyClicked = true;
        // Set before Play so the callback is in place when the tween ends.
        alpha.onFinished = OnFadeFinished;
        alpha.Play(false);
        label.text = Localization.instance.Get("EndScreen_Loading");
    }

    void OnFadeFinished(UITweener tweener)
    {
        LevelsManager.Instance.LoadChapter("Valley");
    }
}
