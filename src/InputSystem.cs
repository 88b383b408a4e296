using UnityEngine;

/// <summary>
/// Shared input holder; the bird special moves read buttomDown through the static inputSys.
/// </summary>
public class InputSystem : MonoBehaviour
{
   //判断是否是移动端
    public bool isMobile;

    //静态脚本元素，在后面可以直接用该脚本
    public static InputSystem inputSys;

    //按钮是否按下
    public bool buttomDown;

    public AudioSource audioSource;
    void Awake()
    {
        //解决重复背景音乐的问题
        if (GameObject.FindGameObjectsWithTag("Music").Length > 1 ) 
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Set in Start, so reads of inputSys from an Awake run earlier find nothing yet.
        inputSys = this;
        buttomDown = false;
    }

    // Update is called once per frame
    void Update()
    {
        // buttomDown is true only in the frame the left button goes down, or on mobile the frame
        // a touch begins.
        if (!isMobile)
        {
            if (Input.GetMouseButtonDown(0))
            {
                buttomDown = true;
                return;
            }
            buttomDown = false;
        }
        else if (Input.touchCount > 0)
        {
            myTouch = Input.GetTouch(0);
            buttomDown = GetTouch();
        }
        else
        {
            buttomDown = false;
        }
    }

    //应用于手机的输入系统
    Touch myTouch;

    //获取触摸状态
    bool GetTouch() {
        if (myTouch.phase == TouchPhase.Began) {
            return true;
        }
        return false;
    }
}
