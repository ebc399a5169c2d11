/*
 * Runs a number-question round. Each question fills its numbers, then the player clicks buttons
 * whose shown digit must match the current answer slot, taking the slots in order. A right click
 * reveals that slot and moves the hover marker to the next slot not marked skip. A wrong click
 * costs a life, and only once per button until the next right answer. When every slot is filled,
 * LoadLevel either ends the game as won after toAsk questions or fades the screen, and the fade's
 * INVISIBLE event calls PutQuestion for the next question.
 */
using UnityEngine;
using EduUtils;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Events;
using EduUtils.GameUtil;
using DG.Tweening;
using System.Collections.Generic;
using EduUtils.Sound;
public class NorthPoleGameManager : CusomGameScript
{
	public LifeHUD life;
	public Transform liniuta;
	public AppleNumber[] questionNumbers;
	public AppleQuestion question1;	
	public AppleNumber[] asnwers;
	public ObjectSequence[] buttons;
	public ObjectSequence[] hovers;
    public AudioClip goodFX;
    public AudioClip badFX;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private AudibleSound badSound;

	[ReadOnly]
	public int currentAnswer;
	private bool canClick;
	
	private FadeScreen fadeScreen;
	[ReadOnly]
	public int asked;
	public int toAsk;

    /// <summary>
    /// Buttons already punished for the current slot; cleared on each right answer so one wrong
    /// button cannot drain several lives.
    /// </summary>
    private List<ObjectSequence> badClick = new List<ObjectSequence>();

	void Start()
	{
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

		fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
		fadeScreen.FadeEvent += doFadeScreen;
		foreach(ObjectSequence o in buttons)
		{
			o.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doButtonClick;
		}
		PutQuestion();
	}

	private void doFadeScreen(FadeScreen target, FadeState state)
	{
		if(state == FadeState.INVISIBLE)
		{
			PutQuestion();
		}
	}

	private void doButtonClick(ObjectSequence target, MouseEventType type)
	{
		// canClick is false between questions and after the game ends, so clicks during fades and
		// pending loads are ignored.
		if(type == MouseEventType.DOWN && canClick)
		{

			if(asnwers[currentAnswer].number.CurrentChildIndex == target.CurrentChildIndex)
			{
                badClick.Clear();
				// The tween id is the button's digit, so a pulse already running for that digit
				// blocks a second one; two yoyo loops grow the button and then return it.
				if(DOTween.IsTweening(target.CurrentChildIndex) == false)
				{
					target.transform.DOScale(Vector3.one * 1.4f, 0.5f)
						.SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetId(target.CurrentChildIndex);
				}
                sManager.Play(goodFXClip);
				Debug.Log("good");

				asnwers[currentAnswer].gameObject.SetActive(true);
				hovers[currentAnswer].gameObject.SetActive(false);
				asnwers[currentAnswer].number.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 1).SetEase(Ease.Linear);	

				// Slots marked skip are stepped over. If only skipped slots remain, the question
				// ends here. Example: 4 slots, slot 1 answered, slots 2 and 3 skip: currentAnswer
				// goes to 2, then to 3, hits the end check and schedules LoadLevel.
				if(currentAnswer < asnwers.Length-1)
				{
					while(asnwers[currentAnswer+1].skip)
					{
						currentAnswer++;
                        if (currentAnswer + 1 >= asnwers.Length)
                        {
                            canClick = false;
                            Invoke("LoadLevel", 1.5f);
                            return;
                        }
					}
				}
				
				currentAnswer++;
					
				if(currentAnswer >= asnwers.Length)
				{
					canClick = false;
					
					Invoke("LoadLevel", 1.5f);
					
				}
				else
				{
					hovers[currentAnswer].gameObject.SetActive(true);
				}
					
					
			}
			else
			{
                if (badClick.Contains(target)) return;
                badClick.Add(target);
                if (badSound != null)
                {
                    badSound.Stop();
                }
                badSound = sManager.Play(badFXClip);
				if(DOTween.IsTweening(target.CurrentChildIndex) == false)
				{
					target.transform.DOScale(Vector3.one * 0.6f, 0.5f)
						.SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetId(target.CurrentChildIndex);
				}
				// Child 1 of the hover marker shows the wrong-answer state; PutQuestion resets it
				// to 0.
				hovers[currentAnswer].setCurrentChildIndex(1);
				
				Debug.Log("bad");
				
				TakeLife();
				
			}
		}	
	}
	
	private void TakeLife()
	{
		// The return value is treated as the lives left; at zero or below, clicks stop and die(0)
		// reports a loss.
		if(life.decreaseLifes() <= 0)
		{
			Debug.Log("End Game bad");
			canClick = false;
			die(0);			
		}
		
	}
		
	private void LoadLevel()
	{
		// asked is raised by PutQuestion, so starting from 0 with toAsk 3, the third finished
		// question calls die(1).
		if(asked >= toAsk)
		{
			Debug.Log("End Game Good");
			die(1);
			return;
		}
		fadeScreen.FadeInOut(0.7f, 0.5f);
		

	}

	private void PutQuestion()
	{
		asked++;
		
		for(int i =0; i<asnwers.Length; i++)
		{
			asnwers[i].gameObject.SetActive(false);
			asnwers[i].skip = false;
		}
		
		currentAnswer = 0;
		
		for(int i=0; i<questionNumbers.Length;i++)
		{
			questionNumbers[i].PutNumber(questionNumbers[i].minNumber, questionNumbers[i].maxNumber);
		}
		question1.Init();
		// Alpha is forced to 0 first so every sprite of the question fades in from transparent
		// over one second.
		MakeQuestionInvizible(question1);		
		MakeQuestionVisible(question1);
		for(int i =0; i<hovers.Length; i++)
		{
			hovers[i].setCurrentChildIndex(0);
			hovers[i].gameObject.SetActive(false);
		}
		hovers[currentAnswer].gameObject.SetActive(true);

        // The line is scaled to 1.35 only when no slot is marked skip after Init has run.
        bool makeBig = true;
        for(int i =0; i<asnwers.Length; i++)
        {
            if (asnwers[i].skip)
            {
                makeBig=false;
            }
        }
        if (makeBig)
        {
            liniuta.transform.localScale = Vector3.one * 1.35f;
        }
        else
        {
            liniuta.transform.localScale = Vector3.one * 1f;
        }
		canClick = true;
	}

	void MakeQuestionVisible(AppleQuestion question)
	{
		SpriteRenderer[] renders = question.GetComponentsInChildren<SpriteRenderer>();
		
		foreach(SpriteRenderer r in renders)
		{
			r.DOFade(1, 1).SetEase(Ease.Linear);
			
		}
	}
	
	void MakeQuestionInvizible(AppleQuestion question)
	{
		SpriteRenderer[] renders = question.GetComponentsInChildren<SpriteRenderer>();
		
		foreach(SpriteRenderer r in renders)
		{
			r.color = new Color(1, 1, 1, 0);
			
		}
	}
}
