using UnityEngine;
using UnityEngine.AI;

public class ShieldController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        // A light haptic pulse fires on every collision, whatever the shield hits.
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

    }
}
