/*
 * Menu button handlers: PlayPressed loads the main_1 scene and ExitPressed quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuControls : MonoBehaviour
{
    public void PlayPressed()
    {
        SceneManager.LoadScene("main_1");
    }

    public void ExitPressed()
    {
        Application.Quit();
    }
}
