using UnityEngine;

/// <summary>
/// Deactivates itself while it stays in contact with any object tagged Player.
/// </summary>
public class Test1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && this.gameObject.activeSelf) {
            this.gameObject.SetActive(false);
        }
    }
}
