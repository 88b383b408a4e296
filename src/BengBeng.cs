/*
 * Once launched, a tap while the bird is still flying fires one area blast. Every collider on
 * layerMask within radous gets an impulse and loses health, both scaled by distance. The bird then
 * stops, turns kinematic and disables its collider and sprite. Shoot arms the blast through
 * canBoom and isFlying, and Bird's collision handler clears isFlying. The blast clears both flags,
 * which also ends the Createpath dot loop. buttomDown comes from InputSystem and is true only in
 * the frame a press begins.
 */
using UnityEngine;

/// <summary>
/// Bird whose second tap, while armed after Shoot and still flying, blasts everything on layerMask
/// within radous, then hides itself and stops moving.
/// </summary>
public class BengBeng : Bird
{
    public LayerMask layerMask;
    public float damaePower;
    public float radous;
    public float forcePower;
    private Rigidbody2D rigidbody2;
    public AudioClip whenBoom;

    public GameObject participt;

    bool canBoom;


    /// <summary>
    /// Repeats Bird's setup, and the blast stays disarmed until Shoot is called.
    /// </summary>
    void Awake()
    {
        isFlying = false;
        theAuiaoSrc = GetComponent<AudioSource>();
        canBoom = false;
        rigidbody2 = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (canBoom && isFlying && InputSystem.inputSys.buttomDown) {
            Collider2D[] collidersNearby = Physics2D.OverlapCircleAll(transform.position, radous, layerMask);
            foreach (Collider2D collider in collidersNearby) {
                Vector2 closestPoint = collider.ClosestPoint(rigidbody2.position);
                Vector2 dir = closestPoint - rigidbody2.position;
                // Falloff grows as the collider gets closer: with radous 2 and a closest point 1
                // away it is (2 - 1 + 0.1) / 2 = 0.55, and at the edge it is 0.05. A collider
                // containing the centre gives 1.05 but no push, since dir is zero.
                float falloff = (radous - dir.magnitude + 0.1f) / radous;
                //施加力
                if (collider.attachedRigidbody != null) {
                    collider.attachedRigidbody.AddForceAtPosition(forcePower * dir.normalized * falloff, closestPoint, ForceMode2D.Impulse);
                }
                //施加伤
                Damage damage  = collider.GetComponent<Damage>();
                if (damage != null) {
                    damage.currentBlood -= falloff * damaePower;
                }
            }

            if (whenBoom != null && theAuiaoSrc != null) {
                theAuiaoSrc.clip = whenBoom;
                theAuiaoSrc.Play();
            }
            
            //生成例子
            Destroy(Instantiate(participt, transform.position, Quaternion.identity), 4);


            canBoom = false;
            isFlying = false;

            rigidbody2.velocity = Vector2.zero;
            rigidbody2.isKinematic = true;
            gameObject.GetComponent<Collider2D>().enabled = false;
            gameObject.GetComponent<SpriteRenderer>().enabled = false;


        }
        
    }

    public override void Shoot()
    {
        isFlying = true;
        StartCoroutine(Createpath());
        canBoom = true;

        if (whenShoot != null && theAuiaoSrc != null) {
            theAuiaoSrc.clip = whenShoot;
            theAuiaoSrc.Play();
        }

    }

}
