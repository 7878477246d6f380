using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        // Loads "Main" after half a second; that scene must be in the build's scene list.
        Invoke("LoadScene", 0.5f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void LoadScene()
    {
        SceneManager.LoadScene("Main");
    }
}
