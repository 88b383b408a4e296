/*
 * On a tap while flying, spawns zhuObj once at the bird's x, the fixed world height and z -0.1,
 * and removes it after three seconds. The bird keeps flying afterwards.
 */
using UnityEngine;

public class Zhongli : Bird {

    private bool isFire;
    public GameObject zhuObj;
    public AudioClip whenZhu;
    public float height;
    private void Awake() {
        isFire = true;
        isFlying = false;
        theAuiaoSrc = GetComponent<AudioSource>();
    }

    void Update() {
        if (isFlying && InputSystem.inputSys.buttomDown) {
            ZhuZi();
        }
    }


    private void ZhuZi() {
        if (isFire) {
            Destroy(Instantiate(zhuObj, new Vector3(transform.position.x, height, -0.1f), Quaternion.identity), 3);
            if (whenZhu != null && theAuiaoSrc != null) {
                theAuiaoSrc.clip = whenZhu;
                theAuiaoSrc.Play();
            }
            isFire = false;
        }
    }
}
