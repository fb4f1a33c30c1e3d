using UnityEngine;

/// <summary>
/// Attached to an obstacle element; only its Rigidbody density is applied here.
/// </summary>
public class EnemyElementsController : MonoBehaviour
{
    public int type = 1;
    public int color = 1;
    public float density = 1;

    // Use this for initialization
    void Start()
    {
        // set the rigidbody density for this element
        GetComponent<Rigidbody>().SetDensity(density);
    }

    // Update is called once per frame
    void Update()
    {
           
    }
}
