/*
 * Runs the levels in order. Start creates an invisible fade screen and shows the level at
 * levelIndex. When a level raises GameDone, the last level ends the game with die(1); any other
 * advances levelIndex and runs a fade. When the fade reaches full cover, ShowLevel destroys the
 * old level and instantiates the next one out of sight.
 */
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class TrainValleyMain : CusomGameScript {

    public int levelIndex;
    public TrainValleyLevelManager[] Levels;
    TrainValleyLevelManager level;

    FadeScreen FSCreen;

    // Use this for initialization
    void Start()
    {
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;
        ShowLevel();
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if(state == FadeState.VISIBLE)
        {
            // Swapping on VISIBLE keeps the level change hidden behind the fully faded screen.
            ShowLevel();
        }
    }

    void ShowLevel()
    {

        if(level != null)
        {
            Destroy(level.gameObject);
        }

        // The level is a fresh copy of the prefab, activated here in case the prefab is stored
        // inactive.
        level = Instantiate(Levels[levelIndex]);
        level.gameObject.SetActive(true);

        level.GameDone += Level_GameDone;
       
        
    }

    private void Level_GameDone()
    {

        // Example with 3 levels: finishing index 0 or 1 moves on, and finishing index 2 ends the
        // game.
        if (levelIndex >= Levels.Length -1)
        {
            Debug.Log("END GAME GOOD!");
            Destroy(level.gameObject);
            die(1);
        }
        else
        {
            levelIndex++;

            FSCreen.FadeInOut(0.7f, 0.5f);

        }
    }
    
}
