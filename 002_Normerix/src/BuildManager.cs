/*
 * Reloads the scene at build index 0 whenever F1 is pressed, checked once per frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class BuildManager : MonoBehaviour
{

    public GameObject WebGLCanvas;
    public GameObject WarningPanel;
    void Awake()
    {
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {

            SceneManager.LoadScene(0);
        }
    }
}
