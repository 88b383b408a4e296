/*
 * On a tap while flying, the bird switches once to spriteWuMa and the second collider. It replaces
 * its vertical speed with upSpeed, keeps the horizontal speed, and spawns horse moving down at
 * upSpeed. The bird keeps flying afterwards, so path dots continue.
 */
using UnityEngine;

public class Kaiya : Bird {

    private bool isFire;
    public Sprite spriteWuMa;
    public PolygonCollider2D first;
    public PolygonCollider2D second;
    public GameObject horse;
    public float upSpeed;
    public AudioClip whenXiaMa;
    void Awake() {
        isFlying = false;
        theAuiaoSrc = GetComponent<AudioSource>();
        isFire = true;
    }

    // Update is called once per frame
    void Update() {
        if (isFlying && InputSystem.inputSys.buttomDown) {
            XiaMa();
        }
    }

    private void XiaMa() {
        if (isFire) {
            GetComponent<SpriteRenderer>().sprite = spriteWuMa;
            second.enabled = true;
            first.enabled = false;

            Rigidbody2D rigidbody2 = GetComponent<Rigidbody2D>();
            Vector2 velocity = rigidbody2.velocity;
            // For example, velocity (8, -3) with upSpeed 5 becomes (8, 5).
            velocity.y = 0;
            velocity += Vector2.up * upSpeed;
            rigidbody2.velocity = velocity;

            // The horse starts 0.1 below the bird and moves down, away from it.
            Rigidbody2D objRigid = Instantiate(horse, transform.position + Vector3.down * 0.1f, Quaternion.identity).GetComponent<Rigidbody2D>();
            // The velocity is set only when the horse prefab carries a Rigidbody2D.
            if (objRigid != null) {
                objRigid.velocity = Vector3.down * upSpeed;
            }

            if (whenXiaMa != null && theAuiaoSrc != null) {
                theAuiaoSrc.clip = whenXiaMa;
                theAuiaoSrc.Play();
            }
            isFire = false;
        }
    }

   
}
