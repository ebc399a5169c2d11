/*
 * Runs a Roman-numeral quiz. Each round shows a random numeral, gives the buttons distinct random
 * values, then writes the correct value onto one random button. A right click blocks input, fades
 * the other buttons and, after two seconds, either ends with a good result once toAsk rounds have
 * been asked or starts a screen fade. When that fade reaches FULL, the next PutQuestion runs. A
 * wrong click dims the button and costs one life per button per round, and the game ends badly
 * when lives reach zero.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Events;
using DG.Tweening;
using System;
using EduUtils.Enums;

public class RomanNumberGameManager : CusomGameScript 
{
	public LifeHUD life;
	public AudioClip goodFX;
	public AudioClip badFX;
	
	public ObjectSequence romanNumbers;
	public ButtonNumber [] buttonsNumber;
	public ParticleSystem poofFX;
	public int toAsk;
	
	[ReadOnly]
	public int asked;
	
	[ReadOnly]
	public int goodNumber;
	
	private Randomizer romanNumbersRandom;
	private List<ButtonNumber> badClick;
	
	private FadeScreen fadeScreen;
	private bool canClick;
	
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private AudibleSound badSound;
	
	void Start()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		
		fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
		fadeScreen.FadeEvent += doFadeScreen;

		romanNumbersRandom = new Randomizer(romanNumbers.children, false);
		
		for(int i = 0; i < buttonsNumber.Length; ++i)
		{
			// Every button gets its own event component, and all of them route to
			// doButtonNumberClick.
			buttonsNumber[i].gameObject.AddComponent<ButtonNumberEvent>().MouseEvent += doButtonNumberClick;
		}
		
		PutQuestion();
	}
	
	void doButtonNumberClick(ButtonNumber target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick == true)
		{
			if (target.buttonNumber == goodNumber)
			{
				canClick = false;
				
				Instantiate(poofFX, target.transform.position, Quaternion.identity);
				sManager.Play(goodFXClip);
				
				Debug.Log("Good");
				
				for (int i = 0; i < buttonsNumber.Length; ++i)
				{
					if (buttonsNumber[i] != target)
					{
						SpriteRenderer [] sprites = buttonsNumber[i].GetComponentsInChildren<SpriteRenderer>();
						
						foreach(SpriteRenderer sprite in sprites)
						{
							sprite.DOFade(0.0f, 1.0f).SetEase(Ease.Linear);
						}
					}
				}
				
				// The delay gives the 1-second fade of the other buttons time to finish before
				// LoadFade runs.
				Invoke("LoadFade", 2.0f);
			}
			else
			{
				// Repeat wrong clicks on the same button in one round are ignored, so each button
				// can cost at most one life per round.
				if (badClick.Contains(target))
					return;

				badClick.Add(target);

				// The previous error sound is stopped so fast wrong clicks do not stack.
				if (badSound != null)
				{
					badSound.Stop();
				}
					
				badSound = sManager.Play(badFXClip);
				
				SpriteRenderer [] sprites = target.GetComponentsInChildren<SpriteRenderer>();
						
				foreach(SpriteRenderer sprite in sprites)
				{
					sprite.DOFade(0.6f, 0.5f).SetEase(Ease.Linear);
				}
								
				Debug.Log("Bad");
					
				if (life.decreaseLifes() <= 0)
				{
					Debug.Log("End Game Bad");
					canClick = false;
					die(Result.BAD);
				}
			}
		}
	}
	
	private void LoadFade()
	{
		if (asked >= toAsk)
		{
			Debug.Log("End Game Good");
			die(Result.GOOD);
		}
		else
		{
			fadeScreen.FadeInOut(0.7f, 0.5f);
		}
	}
	
	private void doFadeScreen(FadeScreen target, FadeState state)
	{
		if (state == FadeState.FULL)
		{
			PutQuestion();
		}
	}
	
	private void PutQuestion()
	{
		// asked includes the current round, so with toAsk 3 the third right answer ends the game
		// in LoadFade.
		++asked;
		
		for (int i = 0; i < buttonsNumber.Length; ++i)
		{
			SpriteRenderer [] sprites = buttonsNumber[i].GetComponentsInChildren<SpriteRenderer>();
						
			foreach(SpriteRenderer sprite in sprites)
			{
				// This restores the alpha left by last round's DOFade calls.
				sprite.color = Color.white;
			}
		}
		
		int numeralIndex = romanNumbersRandom.getRandom();
		
		romanNumbers.setCurrentChildIndex(numeralIndex);
		// Numeral child index n stands for the value n+1, so index 3 means 4.
		goodNumber = numeralIndex + 1;
		SetNumberOnButton();
		
		badClick = new List<ButtonNumber>();
		
		// The first round enables clicks at once; later rounds wait 1.4 s after the fade reaches
		// FULL.
		Invoke("WaitToCanClick", asked == 1 ? 0.0f : 1.4f);
	}
	
	private void SetNumberOnButton()
	{
		Randomizer buttonRandom = new Randomizer(buttonsNumber, false);
		
		List<int> numberList = new List<int>();
		
		for(int i = 0; i < buttonsNumber.Length; ++i)
		{
			int number = buttonsNumber[i].SetNumber();
			
			// The roll repeats until the value is unique among the buttons and differs from the
			// answer. This needs more digit children than buttons, or the loop cannot end.
			while(numberList.Contains(number) || romanNumbers.CurrentChildIndex == buttonsNumber[i].number.CurrentChildIndex)
			{
				number = buttonsNumber[i].SetNumber();
			}
			
			numberList.Add(number);
		}
		
		// getRandom's result is used as an index into buttonsNumber. Because no other button holds
		// goodNumber, overwriting this one leaves exactly one correct button.
		int answerIndex = buttonRandom.getRandom();
		buttonsNumber[answerIndex].number.setCurrentChildIndex(goodNumber - 1);
		buttonsNumber[answerIndex].buttonNumber = goodNumber;
	}
	
	private void WaitToCanClick()
	{
		canClick = true;
	}
}
