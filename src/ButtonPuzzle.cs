/*
 * Runs the cooling code puzzle. On each heat event, GameManager has it pick a random four-button
 * sequence, logged as 1-based numbers, which the player must press in order while the coolant
 * fuses are intact. A correct press advances the step, completing the sequence calls FixCoolant
 * and clears it, and any wrong button restarts from the first step.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonPuzzle : MonoBehaviour
{
    public List<GameObject> buttons;
    public GameManager statusManager;

    private List<int> correctSequence = new List<int>();
    private int playerStep = 0;

    public void GenerateNewSequence()
    {
        if (buttons == null || buttons.Count == 0) return;
        
        correctSequence.Clear();
        playerStep = 0;
        string seqLog = "ВНИМАНИЕ! КОД ОХЛАЖДЕНИЯ: ";
        
        // Теперь выбирается ровно 4 случайные кнопки
        for (int i = 0; i < 4; i++)
        {
            // Indices may repeat: a code of 3 3 1 2 needs the third button pressed twice.
            int index = Random.Range(0, buttons.Count);
            correctSequence.Add(index);
            seqLog += (index + 1) + " ";
        }
        Debug.LogWarning($"<color=red>{seqLog}</color>");
    }

    public void ButtonPressed(GameObject btn)
    {
        if (statusManager == null || !statusManager.isTempRising) return;

        if (!statusManager.IsCoolantSystemFunctional())
        {
            Debug.LogError("<color=orange>КНОПКИ ОБЕСТОЧЕНЫ: Проверьте предохранители хладагента (2 шт)!</color>");
            return;
        }

        int id = buttons.IndexOf(btn);
        if (id == -1) return;

        // With no sequence generated, or after a completed one was cleared, the list is empty, so
        // every press falls through to the reset branch.
        if (correctSequence.Count > 0 && id == correctSequence[playerStep])
        {
            playerStep++;
            Debug.Log($"<color=cyan>Шаг {playerStep}/4 выполнен!</color>");
            if (playerStep >= correctSequence.Count)
            {
                statusManager.FixCoolant();
                playerStep = 0;
                correctSequence.Clear();
            }
        }
        else
        {
            Debug.Log("<color=orange>Ошибка кода! Сброс последовательности.</color>");
            // A wrong press restarts from step one but keeps the same code.
            playerStep = 0;
        }
    }
}
