/*
 * Handles the player ball's collisions with tower pieces and the base. When the game manager
 * reports no touch, any hit bounces the ball upward. While touching, a hit on a type 1 piece
 * outside boost mode starts a black-hit count. Any other hit knocks the whole parent stack loose
 * and adds boost and score. OnCollisionStay grows the count while contact with a type 1 piece
 * lasts and ends the game at five, OnCollisionExit clears it, and FixedUpdate eases the color-hit
 * pitch back to 1.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.CompilerServices;

using UnityEngine.UI;


public class THeroController : MonoBehaviour
{
    public TGameManager gameManager;
    public AudioSource sound_hitwithouttouch;
    public AudioSource sound_hitblack;
    public AudioSource sound_hitcolor;
    public AudioSource audioSource;
    public bool touching = false;
    public int black_counter;

    void Start() {
       black_counter = 0;
    }

    void FixedUpdate()
    {
        // Each physics step lowers the pitch by 0.3 but never below 1, so after a colored hit at
        // pitch 2 it goes 1.7, 1.4, 1.1, then 1.0.
        sound_hitcolor.pitch = Math.Max(1.0f, sound_hitcolor.pitch-0.3f);
    }

    void OnCollisionEnter(Collision collision) {
        GameObject collidingObject = collision.gameObject;
        // Hitting the object named BaseBottom wins only while state is 1, but the ball is bounced
        // upward in every state.
        if(collidingObject.name == "BaseBottom") {
            Debug.Log("Reached Bottome. WIN!!!");
            if(this.gameManager.state == 1) {
                gameManager.WinGame();
            }
            GetComponent<Rigidbody>().velocity = new Vector3(0, gameManager.p_bounce_velocity, 0);
        } else if(gameManager.touching == true) {
            // The hit piece's parent is treated as the stack, and all of its children are released
            // together below.
            GameObject stack = collision.gameObject.transform.parent.gameObject;
            
            // Type 1 pieces count as black; in boost mode they take the else branch and break like
            // any other piece.
            if(collidingObject.GetComponent<TPieceController>().type == 1 && !gameManager.boost_mode) {
                // BLACK Collision
                this.black_counter = 1;
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
                sound_hitblack.Play();
                Debug.Log("BLACK!");

                // Play heavy black animation
                Animator anim = collision.gameObject.transform.parent.gameObject.GetComponent<Animator>();
                anim.SetTrigger("activate");
                
            } else {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

                // Reset black counter, because the non-black object got hit.
                sound_hitcolor.pitch += 1;
                sound_hitcolor.Play();
                this.black_counter = 0;
              
                // Release parts of platform, they begin falling
                for (int i = 0; i < stack.transform.childCount; ++i) {
                    GameObject child = stack.transform.GetChild(i).gameObject;
                    // With the collider off and the body no longer kinematic, each piece falls
                    // under physics without blocking the ball.
                    child.GetComponent<MeshCollider>().enabled = false;
                    child.GetComponent<Rigidbody>().isKinematic = false;
                    
                    // Sideways force spans -5000 to 5000, upward force 1000 to 3000, and the z
                    // push 1000 to 2000.
                    child.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(0f, 10000f)-5000f, UnityEngine.Random.Range(1000f, 3000f), UnityEngine.Random.Range(1000f, 2000f)));
                    child.GetComponent<Rigidbody>().AddTorque(new Vector3(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-100f, 100f)));
                }
                // Boost only builds up outside boost mode, while score is added in both cases with
                // the mode passed along.
                if(!gameManager.boost_mode) {
                    gameManager.AddBoost();
                }
                gameManager.AddScore(gameManager.boost_mode);

                // SWORD SHOCK
                gameManager.obj_swordshock.gameObject.GetComponent<ParticleSystem>().Play();
            }
        } else {
            // Without a touch, any collision resets the ball to the manager's bounce velocity and
            // plays the plain bounce sound.
            GetComponent<Rigidbody>().velocity = new Vector3(0, gameManager.p_bounce_velocity, 0);
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            // Play normal "bounce"-Sound
            sound_hitwithouttouch.Play();
        }
    }

    void OnCollisionStay(Collision collision) {
    
        // Black contact can only lose the game while state is 1.
        if (this.gameManager.state != 1) { return; } 

        // Check if hit black object multiple times -> Lose game
        if(this.black_counter > 0) {
            GameObject collidingObject = collision.gameObject;
            if(collidingObject.GetComponent<TPieceController>().type == 1) {
                this.black_counter += 1;
                if(this.black_counter >= 5) {
                    gameManager.LoseWithSaveOption();
                }
            } else {
                // Contact with a piece that is not black clears the count.
                this.black_counter = 0;
            }
        }
    }

     void OnCollisionExit(Collision collision) {
         // Ending contact with any object clears the count, so the five steps must be unbroken.
         this.black_counter = 0;
     }

    /// <summary>
    /// The collision code reads the touch state from gameManager, not from this field.
    /// </summary>
    public void SetTouching(bool touched) {
        this.touching = touched;
    }
}
