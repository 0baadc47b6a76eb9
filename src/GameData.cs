/*
 * Static field carries the game-over reason across scene loads to GameOverUI.
 */
using UnityEngine;

public static class GameData {
    public static string FinalReason = "Неизвестная ошибка";
}
