/*
 * Tracks health for an object hit in collisions. Each collision faster than minVeocity removes
 * health. When at least four sprites are set, the sprite steps through sprites[1] to sprites[3] as
 * health falls. Once health reaches zero, the object is deactivated behind a five-second particle
 * effect. Health lowered from outside, as the blasts do, only shows on the next collision.
 */
using UnityEngine;

public class Damage : MonoBehaviour
{
    //血量
    public float blood;
    public float currentBlood;
    //判断阈值的差值
    public float minVeocity;
    public GameObject particle;

    //防止没有精灵的出现
    public Sprite[] sprites;
    private SpriteRenderer spriteRenderer;
    private bool hasEnoughSprite;
    // Start is called before the first frame update
    void Start()
    {
        currentBlood = blood;
        spriteRenderer = GetComponent<SpriteRenderer>();
        hasEnoughSprite = sprites.Length > 3;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        //这个是碰撞物体的相对速度
        float relativeSpeed = collision.relativeVelocity.magnitude;

        if (relativeSpeed > minVeocity)
        {
            // With relativeSpeed 10 and minVeocity 4, this subtracts 10 - 2 = 8.
            currentBlood -= relativeSpeed - minVeocity / 2;  //计算出来的力
        }

        float percentage = currentBlood / blood;
       
        // Without enough sprites, the object is removed only once health drops below zero, not at
        // exactly zero.
        if (hasEnoughSprite)
        {
            if (percentage > 0.75f) return;
            if (percentage > 0.5f)
            {
                spriteRenderer.sprite = sprites[1];
                return;
            } else if (percentage > 0.25f)
            {
                spriteRenderer.sprite = sprites[2];
                return;
            } else if (percentage > 0f)
            {
                spriteRenderer.sprite = sprites[3];
                return;
            }
            //在销毁之前生成粒子效果
            Destroy(Instantiate(particle, transform.position, transform.rotation), 5);
            gameObject.SetActive(false);
        } else if (percentage < 0f){
            //在销毁之前生成粒子效果
            Destroy(Instantiate(particle, transform.position, transform.rotation), 5);
            gameObject.SetActive(false);
        }
        
    }
}
