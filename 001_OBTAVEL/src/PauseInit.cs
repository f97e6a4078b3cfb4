/*
 * Keeps this object alive across scene loads. Every frame it activates MainPause in any scene
 * whose name is not one of the five listed, and deactivates it in those five.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseInit : MonoBehaviour
{
    public GameObject MainPause;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {   
        if (SceneManager.GetActiveScene().name != "InitScene"
            && SceneManager.GetActiveScene().name != "OBTAVEL_Splash"
            && SceneManager.GetActiveScene().name != "Push"
            && SceneManager.GetActiveScene().name != "MainMenu"
            && SceneManager.GetActiveScene().name != "main")
        {
            MainPause.SetActive(true);
        }
        else
        {
            MainPause.SetActive(false);
        }     
    }
}
