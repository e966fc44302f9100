/*
 * Holds the game-over reason and score that are shared across scenes.
 */
using UnityEngine;

public class GlobalGameData {

    public GameOverReason gameOverReason;
    public int score;

}
