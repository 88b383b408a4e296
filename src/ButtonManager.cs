/*
 * Handles the UI buttons: quit, reload the scene named by reload, or move on to nextScene once
 * every target in daweige is dead. When there is no next scene, frame is shown instead. Scenes are
 * loaded by enum name, so Level.Level2 loads the scene called Level2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonManager : MonoBehaviour
{
    public Level reload;
    public Level nextScene;

    public Damage[] daweige;
    public GameObject frame;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GameQuit() {
        Application.Quit();
    }

    public void ReLoad() {
        if (reload != Level.None) {
            SceneManager.LoadScene(reload.ToString());
        }
    }

    public void NextScence() {
        if (IsDied()) {
            if (nextScene != Level.None) {
                SceneManager.LoadScene(nextScene.ToString());
            } else {
                if (frame != null) {
                    frame.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Counts as dead when every non-null entry has currentBlood at or below zero, and an empty or
    /// all-null array also counts as dead.
    /// </summary>
    private bool IsDied() {
        if (daweige.Length != 0) {
            foreach (var dawei in daweige) {
                if (dawei != null && dawei.currentBlood > 0) {
                    return false;
                }
            }
        }
        return true;
    }
}

public enum Level {
    None,
    Menu,
    Level1,
    Level2,
    Level3,
    Level4,
    Level5,
    Level6,
    Level7,
    Level8,
    Level9,
    Level10
}
