/*
 * Drives the hero's run and reports hits to GameManager. The first Update after gameStart becomes
 * true invokes OnStart with a point 150 units along z. During play, a collision with anything not
 * named i_shield sends the hero's own z instead, plays the death animation and sets
 * GameManager.state to 2. Revive sends the 150-unit target again and opens a one-second window in
 * which collisions are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class HeroController : MonoBehaviour
{
    public bool gameStart;
    private bool alreadyStarted = false;

    private UnityEngine.AI.NavMeshAgent hero;

    public EventVector3 OnStart;

    private Animator anim;
    private float previous_speed;

    float totalRunDistance = 150f;

    public GameObject reviveRay;
    public SphereCollider shieldCollider;
    public BoxCollider shieldCollider2;
    public SphereCollider reviveCollider;
    private bool reviveSphereActive;
    private GameObject collisionObject;

    // Use this for initialization
    void Awake()
    {
        anim = GetComponent<Animator>();
        hero = GetComponent<UnityEngine.AI.NavMeshAgent>();
        // Ignoring these pairs keeps the revive collider from colliding with either shield
        // collider.
        Physics.IgnoreCollision(shieldCollider, reviveCollider);
        Physics.IgnoreCollision(shieldCollider2, reviveCollider);
    }

    // Update is called once per frame
    void Update()
    {
        if (gameStart && !alreadyStarted) //first frame
        {
            OnStart.Invoke(new Vector3(0, 0, totalRunDistance));

            alreadyStarted = true;
        }

        anim.SetFloat("Speed", hero.velocity.magnitude);

    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Hero Hit!" + collision.gameObject.name);
        collisionObject = collision.gameObject;

        // Checked before the state test, so hits inside the revive window never end the run.
        if (reviveSphereActive)
            return;

        if (GameManager.state != (int)GameState.PLAY)
            return;


        if (collision.gameObject.name != "i_shield")
        {
            // The speed at the moment of the hit is saved so Revive can restore the animation
            // speed.
            previous_speed = hero.velocity.magnitude;
            anim.SetFloat("Speed", 0);
            anim.SetTrigger("Die");

            OnStart.Invoke(new Vector3(0, 0, transform.position.z));

            GameManager.state = 2;

            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
        }



    }

    public void Revive()
    {
        anim.SetFloat("Speed", previous_speed);
        OnStart.Invoke(new Vector3(0, 0, totalRunDistance));
        anim.SetTrigger("Revive");

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);

        // Add temp revive collider to handle secondChange. Note that the collider will be removed after 1 sec.
        reviveSphereActive = true;
        gameObject.GetComponent<SphereCollider>().enabled = true; // temporarily on
        reviveRay.SetActive(true);
        StartCoroutine(RemoveReviveSphere());
        StartCoroutine(RemoveReviveRay());
    }

    IEnumerator RemoveReviveSphere()
    {
        // After one second hits count again; the ray is cleared separately after four seconds.
        yield return new WaitForSeconds(1);
        gameObject.GetComponent<SphereCollider>().enabled = false; // off
        reviveSphereActive = false;
    }

    IEnumerator RemoveReviveRay()
    {
        yield return new WaitForSeconds(4);
        reviveRay.SetActive(false);
    }
}

[System.Serializable]
public class EventVector3 : UnityEvent<Vector3> { };
