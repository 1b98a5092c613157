// Stand-in for UnityEngine.Joint, FixedJoint, HingeJoint and ConfigurableJoint: keep the body they connect to; no constraint solving.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public class FixedJoint : Joint { }

    public class HingeJoint : Joint { }

    public class ConfigurableJoint : Joint { }
}
