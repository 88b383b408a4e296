/*
 * Pressing on the slingshot's collider takes the next bird from birds in order and holds it
 * kinematic. While the press is held, each frame moves hander, the bands and the bird toward the
 * mouse, within maxDistance of aimPos. Releasing clears the old path dots, launches the bird along
 * its facing with speed scaled by pull length, calls Shoot and resets the bands. After the last
 * bird, presses only move the bands and play the sound.
 */
using UnityEngine;

public class DanGong : MonoBehaviour
{
    public LineRenderer[] lineRenderers;   //连接线
    public Transform leftPoint;
    public Transform rightPoint;
    public Transform aimPos;    //弹弓线弯曲最大点
    public Transform hander;   //连接的线的位置是可以变化的
    public GameObject[] birds;

    private bool isMouseDown;
    public float maxDistance;  //碰杆的最大距离
    public float veocityScale;  //发射的缩小倍数
    /// <summary>
    /// Points to the next slot in birds and advances on every press, even past a null slot.
    /// </summary>
    private int index;
    private GameObject currentObj;

    public AudioSource  audioSource;
    public AudioClip slingshouAD;

    // Start is called before the first frame update
    void Start()
    {
        isMouseDown = false;
        SlingShotInit();
        index = 0;
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isMouseDown)
        {
            SlingShot();
        }
    }


    //更改图形变化
    private void SlingShot() 
    {
        lineRenderers[0].SetPosition(0, leftPoint.position);
        lineRenderers[0].SetPosition(1, hander.position);

        lineRenderers[1].SetPosition(0, rightPoint.position);
        lineRenderers[1].SetPosition(1, hander.position);

        Vector3 mousePos = Input.mousePosition;
        // ScreenToWorldPoint treats z as the distance in front of the camera.
        mousePos.z = 10;   //显示的z轴
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);

        //设置最大限度
        //clampMagnitude 向量的长度不会超过给定的大小， 如果向量的长度小于传递过来的长度。那么 返回值将保持同样的向量
        worldPos = aimPos.position + Vector3.ClampMagnitude(worldPos - aimPos.position, maxDistance);

        hander.position = worldPos;
        //让小鸟对准aimPos
        hander.rotation = Quaternion.FromToRotation(Vector3.right, aimPos.position - worldPos);

        if (currentObj != null) {
            currentObj.transform.rotation = hander.rotation;
            // Offsets the bird 0.3 along its own right and up, so it is not placed exactly on
            // hander.
            currentObj.transform.position = worldPos + currentObj.transform.right * 0.3f + currentObj.transform.up * 0.3f;
        }

    }

    private void SlingShotInit() 
    {
        hander.position = aimPos.position;
        lineRenderers[0].SetPosition(0, leftPoint.position);
        lineRenderers[0].SetPosition(1, hander.position);

        lineRenderers[1].SetPosition(0, rightPoint.position);
        lineRenderers[1].SetPosition(1, hander.position);
    }

    private void OnMouseDown()
    {
        isMouseDown = true;
      
        if (birds.Length > index) {
            if (birds[index] != null) {
                currentObj = birds[index];
                currentObj.GetComponent<Rigidbody2D>().isKinematic = true;
                Bird birdScript = currentObj.GetComponent<Bird>();
                if (birdScript != null) {
                    birdScript.LoadSlingShot();
                }
            }
            index++;
        }

        audioSource.clip = slingshouAD;
        audioSource.Play();
    }

    private void OnMouseUp()
    {
        //在已经生成的小鸟中给他添加一个速度，实现抛物线
        if (currentObj != null) {
            //在这个时候清楚掉坐标点
            PathPoint.pathPoint.Clear();
           
            Rigidbody2D rigidbody2D = currentObj.GetComponent<Rigidbody2D>();

            // Launch speed is pull length divided by maxDistance, times veocityScale, measured
            // from the bird's offset position. For example, a 1.5 pull with maxDistance 3 and
            // veocityScale 20 gives 10.
            rigidbody2D.isKinematic = false;

            //设置发射的速度，还要缩小发射的距离太远
            rigidbody2D.velocity = rigidbody2D.transform.right * 
                (rigidbody2D.transform.position - aimPos.position).magnitude / maxDistance *
                veocityScale;

            if (currentObj.GetComponent<Bird>() != null) {
                currentObj.GetComponent<Bird>().Shoot();
            }

           
        }

        // Cleared so that the next release without a loaded bird launches nothing.
        currentObj = null;
        isMouseDown = false;
        SlingShotInit();
    }
}
