/*
 * Singleton that draws the dotted flight path. Bird calls CreatePathPoints while flying, and
 * DanGong calls Clear on each launch.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathPoint : MonoBehaviour
{

    //圆点数据
    public GameObject[] yuandian;
    public static PathPoint pathPoint;

    public float timeInterval;

    private List<GameObject> pathPoints;
    private int lastIndex;
    // Start is called before the first frame update
    void Start()
    {
        pathPoint = this;
        pathPoints = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CreatePathPoints(Vector3 pos) 
    {
        // 生成点数组
        pathPoints.Add(Instantiate(yuandian[lastIndex], pos, Quaternion.identity, transform));
        // Cycles through the prefabs, so with three of them the dots use 0, 1, 2, 0 and so on.
        lastIndex++;
        if (lastIndex == yuandian.Length) {
            lastIndex = 0;
        }
    }

    public void Clear() {
        pathPoints.ForEach(obj => Destroy(obj));
        pathPoints.Clear();
        // Each new path starts again from the first prefab.
        lastIndex = 0;
    }
}
