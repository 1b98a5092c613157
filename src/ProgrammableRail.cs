/*
 * Maps one axis of targetIn's position onto one output property of this object. The output can be
 * a position axis, a uniform scale or a material alpha. The input range begIn..endIn is turned
 * into a ratio and interpolated between begOut and endOut. When a grid is set, the input range
 * becomes one cell width starting from this object's own local position. Output is written only
 * when the input changes, and also when the game pauses.
 */
using UnityEngine;

public class ProgrammableRail : MonoBehaviour {
    public bool isLocalIn = true;
    public ParamIn paramIn;
    public ParamOut paramOut;
    public float begIn;
    public float endIn;
    public Transform targetIn;
    public float begOut;
    public float endOut;
    public bool symetric;
    public UIGrid grid;
    public bool isLocalOut = true;
    private float _lastValueIn = float.NaN;

    void Start() {
        if (!targetIn) {
            targetIn = transform;
        }
        // A grid forces local input. begIn becomes minus this transform's own coordinate, even
        // when targetIn is a different object. For example, local x 120 with a cell width of 200
        // gives a range of -120 to 80.
        if (grid != null) {
            isLocalIn = true;
            switch (paramIn) {
                case ParamIn.X: {
                        begIn = -(isLocalIn ? transform.localPosition : transform.position).x;
                    }
                    break;
                case ParamIn.Y: {
                        begIn = -(isLocalIn ? transform.localPosition : transform.position).y;
                    }
                    break;
                case ParamIn.Z: {
                        begIn = -(isLocalIn ? transform.localPosition : transform.position).z;
                    }
                    break;
                default: {
                    }
                    break;
            }

            endIn = begIn + grid.cellWidth;
        }

        GameStateManager.OnPause += HandleGameStateManagerOnPause;
    }

    void OnDestroy() {
        GameStateManager.OnPause -= HandleGameStateManagerOnPause;
    }

    void HandleGameStateManagerOnPause(PauseAccessType pauseAccessType) {
        // Runs the same update step when the pause event fires.
        Update();
    }

    void Update() {
        float val = GetValueIn();
        // Recomputes only when the input moved, so transforms are not written every frame. The
        // first value, NaN, equals no input, so the first frame always sets the output.
        if (val != _lastValueIn) {
            // Mathf.Lerp clamps its t to 0..1, so a negative ratio gives begOut. With symetric
            // set, -0.25 becomes 0.25, giving a value a quarter of the way from begOut to endOut,
            // and the output mirrors around begIn.
            float ratio = MathUtilsTR.ratio(GetValueIn(), begIn, endIn, 0f, 1f,false);
            if (symetric) {
                ratio = Mathf.Abs(ratio);
            }
            SetValueOut(Mathf.Lerp(begOut, endOut, ratio));
        }
        _lastValueIn = val;
    }

    float GetValueIn() {
        switch (paramIn) {
            case ParamIn.X: {
                    return (isLocalIn ? targetIn.localPosition : targetIn.position).x;
                }
            case ParamIn.Y: {
                    return (isLocalIn ? targetIn.localPosition : targetIn.position).y;
                }
            case ParamIn.Z: {
                    return (isLocalIn ? targetIn.localPosition : targetIn.position).z;
                }
            default: {
                    // An unhandled input axis reads as 0.
                    return 0f;
                }
        }
    }

    void SetValueOut(float value) {
        switch (paramOut) {
            case ParamOut.X: {
                    if (isLocalOut) {
                        transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
                    } else {
                        transform.position = new Vector3(value, transform.position.y, transform.position.z);
                    }
                }
                break;
            case ParamOut.Y: {
                    if (isLocalOut) {
                        transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
                    } else {
                        transform.position = new Vector3(transform.position.x, value, transform.position.z);
                    }
                }
                break;
            case ParamOut.Z: {
                    if (isLocalOut) {
                        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
                    } else {
                        transform.position = new Vector3(transform.position.x, transform.position.y, value);
                    }
                }
                break;
            case ParamOut.Size: {
                    // Size overwrites all three scale axes with the same value.
                    transform.localScale = Vector3.one * value;
                }
                break;
            case ParamOut.Alpha: {
                    // Only the alpha changes, on the renderer's material.
                    Color color = renderer.material.color;
                    color.a = value;
                    renderer.material.color = color;
                }
                break;
            default: {
                }
                break;
        }
    }
}
