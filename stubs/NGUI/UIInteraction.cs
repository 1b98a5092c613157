// Stand-in for NGUI's interaction pieces (UICamera, UIEventListener, UIButton*, UICheckbox, UISlider, UIInput, UITextList, UISpriteAnimation): they keep their values and answer the OnClick/OnPress/OnHover/OnDrag messages.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nothing here reads input or sends the OnClick, OnPress, OnHover and OnDrag messages. In NGUI,
/// UICamera raycasts touches and the mouse and sends those messages itself.
/// </summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
    }

    // The touch being handled; whoever delivers the messages sets it.
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>
/// This is an empty component. NGUI's UIButton tints its target's colour on hover and press.
/// </summary>
public class UIButton : MonoBehaviour { }

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    Vector3 mBase;
    bool mInit, mOver;

    void Init()
    {
        if (mInit) return;
        mInit = true;
        if (tweenTarget == null) tweenTarget = transform;
        mBase = tweenTarget.localScale;
    }

    void OnHover(bool isOver) { if (enabled) { mOver = isOver; Apply(isOver ? hover : Vector3.one); } }
    void OnPress(bool isPressed) { if (enabled) Apply(isPressed ? pressed : mOver ? hover : Vector3.one); }

    /// <summary>
    /// The scale is set at once. NGUI's UIButtonScale tweens it over a short duration.
    /// </summary>
    void Apply(Vector3 s)
    {
        Init();
        tweenTarget.localScale = new Vector3(mBase.x * s.x, mBase.y * s.y, mBase.z * s.z);
    }
}

public class UIButtonOffset : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = Vector3.zero;
    public Vector3 pressed = new Vector3(2f, -2f, 0f);
    Vector3 mBase;
    bool mInit, mOver;

    void OnHover(bool isOver) { if (enabled) { mOver = isOver; Apply(isOver ? hover : Vector3.zero); } }
    void OnPress(bool isPressed) { if (enabled) Apply(isPressed ? pressed : mOver ? hover : Vector3.zero); }

    /// <summary>
    /// The offset is set at once. NGUI's UIButtonOffset tweens the position over a short duration.
    /// </summary>
    void Apply(Vector3 offset)
    {
        if (!mInit)
        {
            mInit = true;
            if (tweenTarget == null) tweenTarget = transform;
            mBase = tweenTarget.localPosition;
        }
        tweenTarget.localPosition = mBase + offset;
    }
}

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public UISprite checkSprite;
    public Transform radioButtonRoot;
    public bool optionCanBeNone;
    public bool startsChecked = true;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public OnStateChange onStateChange;
    bool mChecked = true, mStarted;

    // In a radio group a box is unchecked by checking another (unless optionCanBeNone).
    public bool isChecked
    {
        get { return mChecked; }
        set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
    }

    // The starting state is applied as a change, so the listeners hear it once.
    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mChecked == state) return;
        if (radioButtonRoot != null && state)
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
        mChecked = state;
        if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
        if (onStateChange != null) onStateChange(state);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
    }
}

public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);
    public delegate void OnSliderDrop();

    public Vector2 fullSize = new Vector2(100f, 20f);
    public int numberOfSteps;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public OnValueChange onValueChange;
    public OnSliderDrop onSliderDrop;
    [SerializeField] float rawValue = 1f;

    // Clamped to 0..1 (and snapped to the steps); a change is told to the listeners.
    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (v == rawValue) return;
            rawValue = v;
            if (onValueChange != null) onValueChange(v);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrag(Vector2 delta) { if (enabled && fullSize.x > 0f) sliderValue += delta.x / fullSize.x; }
    void OnPress(bool isPressed) { if (enabled && !isPressed && onSliderDrop != null) onSliderDrop(); }
}

/// <summary>
/// Only the text setter is kept. NGUI's UIInput also takes keyboard typing when selected and sends
/// a message on submit.
/// </summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int maxChars;
    string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            if (label == null) label = GetComponentInChildren<UILabel>();
            if (label != null) label.text = mText;
        }
    }
}

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int maxEntries = 50;
    readonly List<string> mParagraphs = new List<string>();

    public void Clear() { mParagraphs.Clear(); Rebuild(); }

    public void Add(string text)
    {
        mParagraphs.Add(text);
        while (maxEntries > 0 && mParagraphs.Count > maxEntries) mParagraphs.RemoveAt(0);
        Rebuild();
    }

    void Rebuild()
    {
        if (textLabel == null) textLabel = GetComponent<UILabel>();
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;
    UISprite mSprite;
    readonly List<string> mFrames = new List<string>();
    int mIndex;
    float mDelta;
    bool mReverse;

    public bool isPlaying { get; private set; }

    void Start() { Reset(false); }

    // Restarts from the first frame, or from the last one playing backwards.
    public void Reset(bool reverse)
    {
        mSprite = GetComponent<UISprite>();
        mFrames.Clear();
        if (mSprite != null && mSprite.atlas != null)
            foreach (string s in mSprite.atlas.spriteList)
                if (s.StartsWith(namePrefix)) mFrames.Add(s);
        mFrames.Sort(string.CompareOrdinal);
        mReverse = reverse;
        mIndex = reverse ? mFrames.Count - 1 : 0;
        mDelta = 0f;
        isPlaying = mFrames.Count > 0;
        Show();
    }

    void Update()
    {
        if (!isPlaying || mFrames.Count < 2 || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (isPlaying && mDelta >= rate)
        {
            mDelta -= rate;
            mIndex += mReverse ? -1 : 1;
            if (mIndex < 0 || mIndex >= mFrames.Count)
            {
                if (loop) mIndex = mReverse ? mFrames.Count - 1 : 0;
                else { mIndex = mReverse ? 0 : mFrames.Count - 1; isPlaying = false; }
            }
            Show();
        }
    }

    void Show() { if (mSprite != null && mFrames.Count > 0) mSprite.spriteName = mFrames[mIndex]; }
}
