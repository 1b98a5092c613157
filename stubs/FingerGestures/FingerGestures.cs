// Stand-in for FingerGestures: reads the first touch each frame and raises OnTap for a short press-release and OnSwipe/OnFingerSwipe for a fast move.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection { Right, Left, Up, Down }
    public delegate void TapEventHandler(Vector2 fingerPos);
    public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);
    public delegate void FingerSwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

    public static FingerGestures Instance { get; private set; }
    public static event TapEventHandler OnTap;
    public static event SwipeEventHandler OnSwipe;
    public static event FingerSwipeEventHandler OnFingerSwipe;

    public float maxTapDuration = 0.3f, maxTapMove = 20f, minSwipeDistance = 50f, minSwipeVelocity = 200f;

    bool down;
    int finger;
    Vector2 start, last;
    float startTime;

    void Awake() { Instance = this; }

    void OnDestroy() { if (Instance == this) Instance = null; }

    void Update()
    {
        Touch[] touches = Input.touches;
        bool pressed = touches != null && touches.Length > 0;
        float now = Time.realtimeSinceStartup;
        if (pressed)
        {
            last = touches[0].position;
            if (!down) { down = true; start = last; startTime = now; finger = touches[0].fingerId; }
            return;
        }
        if (!down) return;
        down = false;
        Vector2 move = last - start;
        float duration = Mathf.Max(now - startTime, 1e-4f), distance = move.magnitude;
        // Only Input.touches[0] is read, so nothing fires from mouse input or from a second
        // finger. FingerGestures also handles the mouse and several fingers.
        if (distance >= minSwipeDistance && distance / duration >= minSwipeVelocity)
        {
            SwipeDirection dir = Mathf.Abs(move.x) >= Mathf.Abs(move.y) ? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left) : (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
            if (OnSwipe != null) OnSwipe(start, dir, distance / duration);
            if (OnFingerSwipe != null) OnFingerSwipe(finger, start, dir, distance / duration);
        }
        else if (duration <= maxTapDuration && distance <= maxTapMove && OnTap != null) OnTap(start);
    }
}
