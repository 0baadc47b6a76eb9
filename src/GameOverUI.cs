/*
 * Shows the stored failure reason with normal time scale; RestartGame returns to the menu scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class GameOverUI : MonoBehaviour {
    public TextMeshProUGUI reasonDisplay;

    void Start() {
        Time.timeScale = 1f;
        if (reasonDisplay != null) reasonDisplay.text = GameData.FinalReason;
    }
    public void RestartGame() { SceneManager.LoadScene("menu"); }
}
