/*
 * Shoot marks the bird as flying, plays the launch clip and starts a coroutine that drops a path
 * dot through the PathPoint singleton every timeInterval seconds. The first collision while flying
 * ends the flight, which stops the dot coroutine at its next check. It also moves the object to
 * layer 13 and plays the death clip. The subclasses here add a one-tap ability that is gated on
 * isFlying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour
{
    protected bool isFlying;

    public AudioSource theAuiaoSrc;
    public AudioClip whenShoot;
    public AudioClip whenDie;
    public AudioClip whenLoad;
    void Awake()
    {
        isFlying = false;
        theAuiaoSrc = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void Shoot()
    {
        isFlying = true;
        StartCoroutine(Createpath());
        if (whenShoot != null && theAuiaoSrc != null) {
            theAuiaoSrc.clip = whenShoot;
            theAuiaoSrc.Play();
        }
    }

    public virtual void LoadSlingShot() {
        if (whenLoad != null && theAuiaoSrc != null) {
            theAuiaoSrc.clip = whenLoad;
            theAuiaoSrc.Play();
        }
    }

    protected IEnumerator Createpath()
    {
        while (isFlying)
        {
            PathPoint.pathPoint.CreatePathPoints(transform.position);
            yield return new WaitForSeconds(PathPoint.pathPoint.timeInterval);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isFlying)
        {
            isFlying = false;
            if (gameObject.layer != 13) {
                gameObject.layer = 13;
            }
            if (whenDie != null && theAuiaoSrc != null) {
                theAuiaoSrc.clip = whenDie;
                theAuiaoSrc.Play();
            }
        }
    }

}
