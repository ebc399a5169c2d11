/*
 * Runs the gift round. GiftQuestion builds the factors and the right product. GiftAnswer writes
 * that product and wrong products onto the answer gifts. Clicking the gift whose number equals
 * goodNumber spawns stars and calls LoadLevel after one second. A wrong click fades that gift to
 * 60 % and costs a life once per gift. LoadLevel ends the game after toAsk questions or fades the
 * screen, and the fade's INVISIBLE event calls PutQuestion.
 */
using UnityEngine;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.GameUtil;
using EduUtils.Events;
using System.Collections.Generic;
using DG.Tweening;
	
public class GiftGameManager : CusomGameScript {
	public LifeHUD life;
	public AudioClip goodFX;
	public AudioClip badFX;
	public ObjectSequence toy;
	public ObjectSequence gift;
	public GiftQuestion question;
	public GiftAnswer answers;
	public GiftTypeNumber[] answersNumber;
	Randomizer giftRandom;
	
	FadeScreen fadeScreen;
	[ReadOnly]public int asked;
	public int toAsk;
	public ParticleSystem starFX;
	Randomizer toyRandom;
	/// <summary>
	/// Gifts clicked wrongly in this question; PutQuestion builds a new list each question.
	/// </summary>
	List< GiftTypeNumber >badClickList;
	bool canClick;
	public int goodNumber;
	
	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;
	AudibleSound badSound;
	void Start () {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		fadeScreen = FadeScreen.CreateFadeScreen( FadeState.INVISIBLE, "Foreground9");
		fadeScreen.FadeEvent += doFadeScreen;
		// Both randomizers last the whole session; the toy one is passed to GiftAnswer, which
		// resets it when it runs out.
		giftRandom = new Randomizer( gift.children ,false);
		toyRandom = new Randomizer( toy.children ,false);

		foreach(GiftTypeNumber num in answersNumber){
			num.gameObject.AddComponent<GiftTypeNumberEvent>().MouseEvent += doAnswerCLick;
			
		}
		PutQuestion();
	}
	void doFadeScreen (FadeScreen target, FadeState state)
	{
		if (state == FadeState.INVISIBLE) {		
			PutQuestion();
		}
	}
	void doAnswerCLick(GiftTypeNumber target, MouseEventType type){
		if(type == MouseEventType.MOUSE_DOWN && canClick){
			if(target.number == goodNumber){
				canClick = false;
				sManager.Play(goodFXClip);
				Debug.Log("Good");
				Instantiate(starFX, target.starPos.position, Quaternion.identity);
				Invoke("LoadLevel", 1f);
				
			}
			else{
				if(badClickList.Contains(target)){


					return;
				}
				if(badSound != null){
					badSound.Stop();
				}
				badSound = sManager.Play(badFXClip);
				badClickList.Add(target);
				// The fade covers every sprite under the gift's parent, the same set that
				// PutQuestion resets to white.
				SpriteRenderer[] giftChildren = target.transform.parent.GetComponentsInChildren<SpriteRenderer>();
				foreach(SpriteRenderer child in giftChildren){
					child.DOFade(.6f,.5f).SetEase(Ease.Linear);
				}
				Debug.Log("Bad");
				if(life.decreaseLifes() <= 0){
					Debug.Log("End Game Bad");
					canClick = false;
					die(GameOverType.CanTryAgain);
						
					
				}
			}
		}
	}
	void LoadLevel(){
	
		if (asked >= toAsk) {
			Debug.Log("End Game Good");
			die(GameOverType.Win);	
			return;
		}
		fadeScreen.FadeInOut (0.7f, 0.5f);	
	}
	void PutQuestion(){
		asked ++;
		badClickList = new List<GiftTypeNumber>();
		for (int i = 0; i < answersNumber.Length; i++) {
			SpriteRenderer[] giftButton = answersNumber[i].transform.parent.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer child in giftButton) {
				child.color = Color.white;
			}
		}
		// Question must run before Answers, because Answers reads goodTotal and calls BadQuestion,
		// which both depend on it.
		question.Question ();
		
		goodNumber = question.goodTotal;
		
		answers.Answers (toyRandom);
		gift.setCurrentChildIndex (giftRandom.getRandom (false));
		canClick = true;
	}
}
