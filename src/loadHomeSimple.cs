/*
 * Loads the scene named nextSceneName seven seconds after Start, through a delayed Invoke of
 * LoadScene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadHomeSimple : MonoBehaviour
{
    public string nextSceneName;
    void LoadScene()
    {
        SceneManager.LoadScene(nextSceneName);
    }

    void LoadHomeScene() { 
            Invoke("LoadScene", 7);
    }

    void Start() {
        LoadHomeScene();
    }
}
