using UnityEngine;
using UnityEngine.Events;
using EduUtils.Enums;
using EduUtils.GameUtil;

/// <summary>
/// Base of each game's manager: die ends the game with its result, 1 won and 0 lost.
/// </summary>
public class CusomGameScript : MonoBehaviour
{
    /// <summary>
    /// Raised with the result when a game ends, for the program that plays the game.
    /// </summary>
    public static event UnityAction<int> GameOver;

    public void die(int result)
    {
        Debug.Log("die(" + result + ")");
        if (GameOver != null)
        {
            GameOver(result);
        }
    }

    public void die(Result result)
    {
        die(result == Result.GOOD ? 1 : 0);
    }

    public void die(GameOverType type)
    {
        die(type == GameOverType.Win ? 1 : 0);
    }
}
