/*
 * Explodes on its first collision with anything. Every collider on layerMask within radous gets an
 * outward impulse and loses health, both scaled by distance as in BengBeng's blast. A particle
 * effect is then spawned for four seconds, and deactivating the object stops later collisions from
 * triggering it again.
 */
using UnityEngine;

public class Boom : MonoBehaviour
{
    public LayerMask layerMask;
    public float damaePower;
    public float radous;
    public float forcePower;
    private Rigidbody2D rigidbody2;

    public GameObject participt;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a Rigidbody2D on the object, because the blast measures distances from its
        // position.
        rigidbody2 = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Collider2D[] collidersNearby = Physics2D.OverlapCircleAll(transform.position, radous, layerMask);
        foreach(Collider2D collider in collidersNearby) {
            Vector2 closestPoint = collider.ClosestPoint(rigidbody2.position);
            Vector2 dir = closestPoint - rigidbody2.position;
            float falloff = (radous - dir.magnitude + 0.1f) / radous;
            if (collider.attachedRigidbody != null) {
                collider.attachedRigidbody.AddForceAtPosition(forcePower * dir.normalized * falloff, closestPoint, ForceMode2D.Impulse);
            }
            Damage damage  = collider.GetComponent<Damage>();
            if (damage != null) {
               damage.currentBlood -= falloff * damaePower;
            }
        }

        Destroy(Instantiate(participt, transform.position, Quaternion.identity), 4);
        gameObject.SetActive(false);
    }
}
