/*
 * Runs the candy rounds. Each question draws a first factor that no earlier question used and
 * redraws the other factors until each one's product with the first is below 10. It shows the
 * first factor as a numeral and as a candy count. The player fills the answer slots in order by
 * clicking the button whose child index matches the current slot. A hover marks the slot being
 * asked. A wrong click costs a life once per button per slot. After the last slot, LoadLevel
 * either ends the game or fades the screen, and the fade's INVISIBLE event calls PutQuestion.
 */
using UnityEngine;
using System.Collections.Generic;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.GameUtil;
using EduUtils.Events;
using DG.Tweening;
using EduUtils.Common;
using System;
	
public class CandyGameManager : CusomGameScript {
	public LifeHUD life;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AppleNumber[] questionNumbers;
	public AppleNumber number;
	public ObjectSequence candys;
	public AppleQuestion question1;
	public AppleNumber[] asnwers;
	public ObjectSequence[] buttons;
	public ObjectSequence[] hovers;
	/// <summary>
	/// Index into both asnwers and hovers of the slot the next correct click fills; PutQuestion
	/// sets it back to 0.
	/// </summary>
	[ReadOnly]public int currentAnswer;
	bool canClick;
	/// <summary>
	/// First factors already asked; it is never cleared, so every question in a session gets a
	/// first factor not used before.
	/// </summary>
	List< int > usedNumber = new List< int > ();
	FadeScreen fadeScreen;
	[ReadOnly]public int asked;
	public int toAsk;
	
	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;
	
	/// <summary>
	/// Buttons clicked wrongly for the current slot; cleared on each correct click, so repeating
	/// the same wrong click costs only one life.
	/// </summary>
	List<ObjectSequence> badClick = new List<ObjectSequence>();
	AudibleSound badSound;
	void Start () {
		// The sound manager is reset before the clips are registered, and the fade and button
		// handlers are wired before the first PutQuestion.
		SoundManager.reset ();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		fadeScreen = FadeScreen.CreateFadeScreen( FadeState.INVISIBLE, "Foreground9");
		fadeScreen.FadeEvent += doFadeScreen;
		foreach (ObjectSequence button in buttons) {		
			button.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doButtonClick;
		}
		PutQuestion();
	}

	void doButtonClick (ObjectSequence target, MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_DOWN && canClick) {
			
			
			// A click is right when the clicked button shows the same child index as the current
			// answer slot.
			if(asnwers[currentAnswer].number.CurrentChildIndex == target.CurrentChildIndex){
				canClick = false;
				badClick.Clear();
				
				// The tween id is the button's child index, so a pulse already running under that
				// id is not restarted; two yoyo loops grow the button and bring it back.
				if (!DOTween.IsTweening (target.CurrentChildIndex)) {
					target.transform.DOScale (Vector3.one * 1.4f, 0.5f).SetEase (Ease.Linear).SetLoops (2, LoopType.Yoyo).SetId (target.CurrentChildIndex);
				}
				sManager.Play (goodFXClip);
				Debug.Log("good");
				asnwers[currentAnswer].gameObject.SetActive(true);
				hovers[currentAnswer].gameObject.SetActive(false);
				asnwers[currentAnswer].number.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1f,1f).SetEase(Ease.Linear);
				
				// Example: with three slots, the third correct click raises currentAnswer to 3, so
				// LoadLevel runs after 1.25 s and clicks stay locked until the next PutQuestion.
				currentAnswer++;
				if(currentAnswer >= asnwers.Length){
					
					Invoke("LoadLevel",1.25f);
				}
				else{
					canClick = true;
					hovers[currentAnswer].gameObject.SetActive(true);
				}
			}
			else{
				if (!DOTween.IsTweening (target.CurrentChildIndex)) {
					target.transform.DOScale (Vector3.one * 0.6f, 0.5f).SetEase (Ease.Linear).SetLoops (2, LoopType.Yoyo).SetId (target.CurrentChildIndex);
				}
				// A repeated wrong click still shrinks the button, but plays no sound and takes no
				// life.
				if(badClick.Contains(target)){
					return;
				}
				
				if(badSound != null){
					badSound.Stop();
				}
				badSound = sManager.Play (badFXClip);
				// Child 1 of the current hover shows the wrong state; PutQuestion returns every
				// hover to child 0.
				hovers[currentAnswer].setCurrentChildIndex(1);
				badClick.Add(target);
				Debug.Log("bad");
				
				TakeLife();
			}
		}
	}

	void LoadLevel(){
	
		// PutQuestion increments asked, so this compares the number of questions already shown
		// with toAsk.
		if (asked >= toAsk) {
			Debug.Log("End Game Good");
			die(GameOverType.Win);	
			return;
		}
		fadeScreen.FadeInOut (0.7f, 0.5f);	
	}
	void TakeLife(){
		if (life.decreaseLifes () <= 0) {
			Debug.Log("End Game Bad");
			// Clicks are locked before die so that no later click is handled.
			canClick = false;
			die(GameOverType.CanTryAgain);
			
			
		}	
	}
	void doFadeScreen (FadeScreen target, FadeState state)
	{
		if (state == FadeState.INVISIBLE) {		
			PutQuestion();
		}
	}
	void PutQuestion(){
		asked ++;
		currentAnswer = 0;
		for (int i = 0; i < questionNumbers.Length; i++) {
			// Every factor gets an initial draw here; factor 0 and the others are then redrawn
			// under their own conditions.
			questionNumbers[i].PutNumber(questionNumbers[i].minNumber, questionNumbers[i].maxNumber);
			if(i == 0){
				// Redraw until the first factor is one no earlier question has used.
				do{
					questionNumbers[i].PutNumber(questionNumbers[i].minNumber, questionNumbers[i].maxNumber);
				}while(usedNumber.Contains(questionNumbers[i].currentNumber));
				usedNumber.Add(questionNumbers[i].currentNumber);
			}
			if(i >= 1){
				// These draws read factor 0, so index 0 has to be settled first. Example: with a
				// first factor of 3, the value 3 passes (9) and 4 is redrawn (12).
				do{
				 	questionNumbers[i].PutNumber(questionNumbers[i].minNumber, questionNumbers[i].maxNumber);
				}while(questionNumbers[i].currentNumber * questionNumbers[0].currentNumber >= 10);
			}
		}
		// The first factor selects the child shown by both the numeral and the candy sequence.
		number.number.setCurrentChildIndex(questionNumbers[0].currentNumber);
		candys.setCurrentChildIndex(questionNumbers[0].currentNumber);
		
		for (int i = 0; i < asnwers.Length; i++) {
			asnwers[i].gameObject.SetActive(false);
			// Answer digits start fully transparent and fade in when their slot is answered.
			asnwers[i].number.CurrentChild.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
			hovers[i].setCurrentChildIndex(0);
			hovers[i].gameObject.SetActive(false);
		}
		question1.Init ();
		MakeQuestionVisible (question1);
		hovers[currentAnswer].gameObject.SetActive(true);		
		canClick = true;
	}
	

	
	/// <summary>
	/// Fades every sprite under the question to full opacity over one second; PutQuestion calls
	/// Init on the question first.
	/// </summary>
	void MakeQuestionVisible(AppleQuestion question){

		SpriteRenderer[] question1Child = question.GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer child in question1Child) {
			
			child.DOFade(1f ,1f).SetEase (Ease.Linear);
		}
	}
}
