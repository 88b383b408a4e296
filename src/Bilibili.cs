/*
 * On a tap while flying, the bird splits once. It spawns each non-null prefab in splitBirds at its
 * own position and fans them evenly across angle degrees around its current heading. Each keeps
 * the bird's current speed and gets Shoot called on it. The bird then hides itself and stops.
 * isFire limits this to one split, and clearing isFlying ends the inherited path-dot coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bilibili : Bird
{
   private bool isFire;

    public GameObject[] splitBirds;

    private Rigidbody2D rigidbody2;
    public float angle;

    public GameObject particupt;
    void Awake()
    {
        rigidbody2 = GetComponent<Rigidbody2D>();
        isFlying = false;
        theAuiaoSrc = GetComponent<AudioSource>();
        isFire = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isFlying && InputSystem.inputSys.buttomDown) {
            Split();

        }
    }

    private void Split() {
        if (isFire) {

            if (splitBirds.Length != 0) {
                Destroy(Instantiate(particupt, transform.position, Quaternion.identity), 4);
                // Read before the rigidbody is zeroed further down, because the new birds take
                // their speed and heading from this value.
                Vector3 velocity= rigidbody2.velocity;
                List<GameObject> newBirds = new List<GameObject>();
                Quaternion quaternion = Quaternion.FromToRotation(Vector3.right, velocity);

                for (int i = 0; i < splitBirds.Length; i++) {
                    if (splitBirds[i] != null) {
                        newBirds.Add(Instantiate(splitBirds[i], transform.position, quaternion));
                    }
                }

                if (newBirds.Count > 1) {
                    int index = 0;
                    float half = angle / 2;
                    // Spacing uses the count of spawned birds, so null entries are left out. With
                    // angle 30 and three birds, half is 15 and step is 15, giving headings of -15,
                    // 0 and 15 degrees. A single spawned bird skips this block, so it keeps the
                    // spawn rotation but gets no velocity or Shoot call.
                    float step = angle / (newBirds.Count -1);

                    foreach (var newBird in newBirds) {
                        float tempAngle = index * step - half;
                        float x = Mathf.Cos(tempAngle / 180f * Mathf.PI);
                        float y = Mathf.Sin(tempAngle / 180f * Mathf.PI);
                        Vector3 newVelocity = newBird.transform.right * x + newBird.transform.up * y;
                        newBird.transform.rotation = Quaternion.FromToRotation(Vector3.right, newVelocity);

                        var rigid2d = newBird.GetComponent<Rigidbody2D>();
                        var newBirdScript  = newBird.GetComponent<Bird>();
                        if (rigid2d != null) {
                            rigid2d.velocity = newVelocity.normalized * velocity.magnitude;
                        }
                        if (newBirdScript != null) {
                            newBirdScript.Shoot();
                        }
                        index++;
                    }
                }
            }

          
            rigidbody2.velocity = Vector2.zero;
            rigidbody2.isKinematic = true;
            gameObject.GetComponent<Collider2D>().enabled = false;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
            isFlying = false;
            isFire = false;
        }
    }
}
