/*
 * Builds one round of an apple digit game and checks the player's clicks. Start registers the
 * sounds, hooks a mouse handler onto every button, and calls PutQuestion. PutQuestion has
 * AppleOrdin fill random digits for the variant gameNumber picks, then sets up both AppleQuestions
 * and shows only question1. Each correct click must match asnwers[currentAnswer]; it reveals that
 * digit and moves on past slots marked skip. A wrong click costs a life. canClick blocks input
 * while a step is being handled or after the game has ended.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using DG.Tweening;

public class AppleGameManager : CusomGameScript {
    public LifeHUD life;
    public AudioClip goodFX;
    public AudioClip badFX;
	public AppleNumber[] questionNumbers;
    public AppleQuestion question1;
    public AppleQuestion question2;
    public AppleNumber[] asnwers;
    public ObjectSequence[] buttons;
    public ObjectSequence[] hovers;
    public int gameNumber;
    public AppleOrdin questionScript;
    [ReadOnly]
    public int currentAnswer;
    bool canClick;
    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    AudibleSound badSound;
    /// <summary>
    /// Buttons already clicked wrongly for the current answer, so clicking the same wrong button
    /// again only wobbles it and costs no further life; the list is cleared on each correct click.
    /// </summary>
    List<ObjectSequence> badClick = new List<ObjectSequence>();
    // Use this for initialization
    void Start(){
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        foreach (ObjectSequence button in buttons){
            button.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doButtonClick;
        }
        PutQuestion();
	}
    
    void doButtonClick(ObjectSequence target, MouseEventType type){
        if (type == MouseEventType.MOUSE_DOWN && canClick){
            if (asnwers[currentAnswer].number.CurrentChildIndex == target.CurrentChildIndex){
                canClick = false;
                badClick.Clear();
                // The tween id is the button's displayed child index, so a button whose scale
                // tween is still running is not tweened again.
                if (!DG.Tweening.DOTween.IsTweening(target.CurrentChildIndex)){
                    target.transform.DOScale(Vector3.one * 1.4f, 0.5f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetId(target.CurrentChildIndex);
                }
                sManager.Play(goodFXClip);
                Debug.Log("good");
                asnwers[currentAnswer].gameObject.SetActive(true);
                hovers[currentAnswer].gameObject.SetActive(false);
                asnwers[currentAnswer].number.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 1).SetEase(Ease.Linear);
                // Skips answer slots marked skip. Example: with four answers, currentAnswer 0 and
                // asnwers[1].skip set, the loop moves to 1 and stops if asnwers[2] is not skipped;
                // the increment below then gives 2. If skipped slots run to the last entry, the
                // game ends at once with die(1), without the one-second delay.
                if(currentAnswer < asnwers.Length - 1){
                    while (asnwers[currentAnswer + 1].skip){
                        currentAnswer++;
                        if(currentAnswer + 1 >= asnwers.Length){
                            Debug.Log("End Game Good");
                            die(1);
                            return;
                        }
                    }
                }
                
                currentAnswer++;


                // Integer division: with 5 answers, question2 starts fading in once currentAnswer
                // reaches 2, and the fade is started again on every later correct click.
                if(currentAnswer >= asnwers.Length / 2){
                    MakeQuestionVisible(question2);
                }

                // Past the last answer, EndGame runs after one second so the final fade can play;
                // canClick stays false, so no more clicks count.
                if (currentAnswer >= asnwers.Length){
                    Invoke("EndGame", 1);

                } else {
                    hovers[currentAnswer].gameObject.SetActive (true);
                    canClick = true;
                }
            } else {
                if (!DG.Tweening.DOTween.IsTweening(target.CurrentChildIndex)){
                    target.transform.DOScale(Vector3.one * 0.6f, 0.5f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetId(target.CurrentChildIndex);
                }
                if(badClick.Contains(target)){
                    return;
                }

                badClick.Add(target);                
                if(badSound != null){
                    badSound.Stop();
                }

                badSound = sManager.Play(badFXClip);
                
                // Switches the current hover marker to its child at index 1; that hover object is
                // deactivated once the answer is found.
                hovers[currentAnswer].setCurrentChildIndex(1);
                Debug.Log ("bad");
                TakeLife ();

            }
        }
    }

    void EndGame()
    {
        Debug.Log("End Game Good");
        die(1);
    }

    private void TakeLife ()
	{
		// decreaseLifes returns the lives left; at zero or below, input is blocked and the game
		// ends with result 0.
		if (life.decreaseLifes () <= 0) {
            canClick = false;
            Debug.Log ("End Game Bad");
			die (0);
			return;
		}
	}

	void PutQuestion (){
        currentAnswer = 0;
        // gameNumber indexes this array, so it must be 0 to 3.
        PutQuestionDelegate[] questionSetups = new PutQuestionDelegate[] {
            questionScript.PutQuestionCap2Game1,
            questionScript.PutQuestionCap2Game2,
            questionScript.PutQuestionCap2Game3,
            questionScript.PutQuestionCap2Game4
        };
        questionSetups[gameNumber]();
        
        // Init must follow the setup call so it copies the digits that were just chosen; both
        // questions are then made fully transparent and only question1 fades in.
        question1.Init();
        question2.Init();
        MakeQuestionInvisible(question1);
        MakeQuestionInvisible(question2);
        MakeQuestionVisible(question1);
        hovers[currentAnswer].gameObject.SetActive(true);
        canClick = true;
    }

    void MakeQuestionVisible(AppleQuestion question)
    {
        SpriteRenderer[] sprs = question.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spr in sprs)
        {
            spr.DOFade(1, 1).SetEase(Ease.Linear);
        }
    }
    void MakeQuestionInvisible(AppleQuestion question)
    {
        SpriteRenderer[] sprs = question.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spr in sprs)
        {
            // Sets alpha to 0 instantly and also forces the colour to white, so any tint on these
            // sprites is lost.
            spr.color = new Color(1,1,1,0);
        }
    }
    public delegate void PutQuestionDelegate();
}
