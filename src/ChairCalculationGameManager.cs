/*
 * Runs the chair-matching round, in which the player pairs a chair with a button that has the same
 * number. Clicking a chair or button highlights it and stores it in tempChair or tempTasta.
 * Clicking a selected item again clears both selections. Once one of each is held, Check compares
 * their numbers. Two correct pairs finish the question, spawn stars and call LoadLevel. LoadLevel
 * ends the game or fades the screen, and the fade's VISIBLE event calls PutQuestion, which picks a
 * random layout.
 */
using UnityEngine;
using EduUtils.Sound;
using EduUtils.Visual.FadeScreen;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils;
using EduUtils.Events;
using System.Collections.Generic;
using System.Linq;
using  EduUtils.Common;
using DG.Tweening;


public class ChairCalculationGameManager : CusomGameScript {

    public LifeHUD life;
    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public Transform starSpawnPos;
    public ParticleSystem starsFX;
    public ChairButtonController[] buttons;
    public ObjectSequence questionType;
    /// <summary>
    /// The current chair and button selections; each stays null until chosen, and both are cleared
    /// after Check or a deselect.
    /// </summary>
    [ReadOnly]public ChairButtonController tempChair;
    [ReadOnly]public ChairButtonController tempTasta;
    
    /// <summary>
    /// Correct pairs found in the current question; two end it.
    /// </summary>
    int goodAnswer;
    /// <summary>
    /// Chairs already matched in this question; clicks on them are ignored. Buttons are not
    /// recorded here.
    /// </summary>
    List<ChairButtonController> goodChairClick = new List<ChairButtonController>();
    [ReadOnly]public int asked;
    public int toAsk;
    bool canClick;

    
    FadeScreen fadeScreen;
    SoundManager sManager;
    SoundClip clickFXClip;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    AudibleSound clickSound;
    void Start () {	
		SoundManager.reset ();
		sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
		fadeScreen = FadeScreen.CreateFadeScreen( FadeState.INVISIBLE, "Foreground9");
		fadeScreen.FadeEvent += doFadeScreen;

        foreach (ChairButtonController button in buttons)
        {
            button.gameObject.AddComponent<ChairButtonEvent>().MouseEvent += doChairButtonClick;
        }

		PutQuestion();
    }
    void doFadeScreen(FadeScreen target, FadeState state)
    {
        // The next question is built on VISIBLE, whereas the candy and gift managers build it on
        // INVISIBLE.
        if (state == FadeState.VISIBLE)
        {
            PutQuestion();
        }
    }

    void doChairButtonClick(ChairButtonController target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && canClick)
        {
                        
            if (goodChairClick.Contains(target)){
                return;
            }
            // Clicking either selected item clears both selections, not only the one clicked.
            if (target == tempChair || target == tempTasta){

                if (clickSound != null) {
                    clickSound.Stop();
                }
                clickSound = sManager.Play(clickFXClip);
                target.Hover(false);
                tempChair = null;
                tempTasta = null;
            }

            else{

                target.Hover(true);
                // Choosing a new chair removes the highlight from the previous chair, and buttons
                // work the same way, so at most one of each is held.
                if (target.chair)
                {
                    if (tempChair != null)
                    {
                        tempChair.Hover(false);
                    }
                    tempChair = target;
                }
                if (target.button)
                {
                    if (tempTasta != null)
                    {
                        tempTasta.Hover(false);
                    }

                    tempTasta = target;
                }
                // The click sound plays only for a partial selection; Check plays its own good or
                // bad sound instead.
                if (tempChair != null && tempTasta != null)
                {
                    Check();
                }
                else{
                    if (clickSound != null)
                    {
                        clickSound.Stop();
                    }
                    clickSound = sManager.Play(clickFXClip);
                }
            }
        }
    }
    
    void Check(){
        
        // Clicks stay locked during Check, and after the second correct pair they stay locked
        // until the next PutQuestion.
        canClick = false;
        tempChair.Hover(false);
        tempTasta.Hover(false);
        // Only the chair is added to goodChairClick, so the same button can be paired again.
        if (tempChair.number.CurrentChildIndex == tempTasta.number.CurrentChildIndex){	
            sManager.Play(goodFXClip);
            Debug.Log("Good");
            tempChair.number.gameObject.SetActive(true);
            goodChairClick.Add(tempChair);
            goodAnswer++;
        }
        else{
            sManager.Play(badFXClip);
            Debug.Log("Bad");
            // On the last life the game ends with clicks still locked and the selections left set.
            if (life.decreaseLifes() <= 0){
                Debug.Log("End Game Bad");
                die(GameOverType.CanTryAgain);
                return;
            }
        }
        tempChair = null;
        tempTasta = null;
        // Example: the first right pair sets goodAnswer to 1 and unlocks clicks; the second sets
        // it to 2, spawns stars at starSpawnPos and loads the next level after 2 s.
        if (goodAnswer >= 2){
            Instantiate(starsFX,starSpawnPos.transform.position,Quaternion.identity);
            Invoke("LoadLevel",2f);
        }
        else{
            canClick = true;
        }
    }
    void LoadLevel(){
        if (asked >= toAsk) {
            Debug.Log("End game good");
			die(GameOverType.Win);	
			return;
		}
		fadeScreen.FadeInOut (0.7f, 0.5f);
    }
    void PutQuestion(){
        asked++;
        goodAnswer = 0;
        goodChairClick.Clear();
        // A random child of questionType becomes the layout, and its ChairQuestionType component
        // fills in the numbers and chairs.
        questionType.setRandomCurrentChildIndex();
        questionType.CurrentChild.GetComponent<ChairQuestionType>().Question();
        canClick = true;
    }


}
