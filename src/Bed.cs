/*
 * Clicking this object's collider loads the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bed : MonoBehaviour
{
    void Start()
    {
    }

    void OnMouseDown()
    {
        SceneManager.LoadScene("menu");
    }

    void Update()
    {
    }
}
