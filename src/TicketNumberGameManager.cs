/*
 * Runs a ticket-ordering game. Each round gives every ticket a distinct random number and colour,
 * then sorts the expected sequence ascending or descending, alternating by round through the
 * arrow. Tickets must be clicked in that order. Each right click flies the ticket onto the next
 * slot, shrinks it, and moves the blinking highlight on. A wrong click shakes the ticket and costs
 * one life per ticket until the next right click, and zero lives ends the game badly. When the
 * last ticket's scale tween completes, LoadLevel either ends well or fades, and the FULL fade
 * state starts PutQuestion again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using EduUtils.Enums;
using DG.Tweening;

public class TicketNumberGameManager : CusomGameScript 
{
	public LifeHUD life;
	public AudioClip goodFX;
	public AudioClip badFX;
	
	public SpriteRenderer[] trainTicketHover;
	public ObjectSequence arrow;
	public TrainTicketPrefabScript[] tickets;
	public ObjectSequence[] ticketColor;
	public ParticleSystem starFX;
	[ReadOnly]
	public float ticketScale = 0.7f;
	
	[ReadOnly]
	public int ticketToClick;
	[ReadOnly]
	public int arrowIndex;
	
	[ReadOnly]
	public int asked;
	public int toAsk;
	
	/// <summary>
	/// After SetOrder this holds the click order; ticketNumbers[ticketToClick] is the number
	/// expected next.
	/// </summary>
	private int[] ticketNumbers = new int[0];
	private List<Vector3> ticketsStartPosition = new List<Vector3>();
	
	private bool canClick;
	private List<TrainTicketPrefabScript> badClickList = new List<TrainTicketPrefabScript>();
	private Tween curentHover;
	
	private FadeScreen fadeScreen;
	
	private SoundManager sManager;
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	
	void Start ()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		
		fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "Foreground9");
		fadeScreen.FadeEvent += doFadeScreen;
		
		for (int i = 0; i < tickets.Length; ++i)
		{
			// These positions are saved so PutQuestion can put every ticket back each round.
			ticketsStartPosition.Add(tickets[i].transform.position);
		}
		
		for(int i = 0; i < tickets.Length; ++i)
		{
			tickets[i].gameObject.AddComponent<TicketMouseEvent>().MouseEvent += doTicketClick;
		}
		
		PutQuestion();
	}
	
	void doTicketClick(TrainTicketPrefabScript target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick == true)
		{
			if (ticketNumbers[ticketToClick] == target.ticketNumber)
			{
				// Turning off the collider stops the placed ticket from being clicked again.
				target.GetComponent<PolygonCollider2D>().enabled = false;
				// After clearing, a ticket that was wrongly clicked earlier can cost a life again
				// on the next step.
				badClickList.Clear();
				
				Instantiate(starFX, target.transform.position, Quaternion.identity);
				
				// Each slot has its own sorting layer: slot 0 uses Foreground3, slot 1 uses
				// Foreground4.
				string layerName = "Foreground" + (ticketToClick + 3);
				
				// This stops the blinking on the slot being filled; PutQuestion later resets the
				// slot's colour to white.
				curentHover.Kill(false);
				
				SpriteRenderer [] sprites = target.GetComponentsInChildren<SpriteRenderer>();
				
				foreach(SpriteRenderer sprite in sprites)
				{
					sprite.sortingLayerName = layerName;
				}
				
				target.transform.DOMove(trainTicketHover[ticketToClick].transform.position, 0.5f).SetEase(Ease.Linear);
				Tween scale = target.transform.DOScale(Vector3.one * ticketScale, 0.5f).SetEase(Ease.Linear);
				
				++ticketToClick;
				
				sManager.Play(goodFXClip);
				
				Debug.Log("Good");
				
				// On the last ticket, LoadLevel waits for the scale tween to finish.
				if (ticketToClick == tickets.Length)
				{
					canClick = false;
					scale.OnComplete(LoadLevel);
				}
				else
				{
					// The next slot blinks: its alpha fades to 0 and back over 1 s each way,
					// without end.
					curentHover = trainTicketHover[ticketToClick].DOFade(0.0f, 1.0f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
				}
			}
			else
			{
				// The tween id is the ticket's name, so a new shake starts only when none is
				// running. The shake rotates to +10° and back, then to -10° and back after 0.3 s.
				if (!DOTween.IsTweening(target.name))
				{
					target.transform.DORotate(Vector3.forward * 10.0f, 0.15f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetId(target.name);
					target.transform.DORotate(Vector3.forward * -10.0f, 0.15f).SetEase(Ease.Linear).SetDelay(0.3f).SetLoops(2, LoopType.Yoyo).SetId(target.name);
				}
				
				if (badClickList.Contains(target))
					return;
					
				sManager.Play(badFXClip);
							
				badClickList.Add(target);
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
	
	private void LoadLevel()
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
		// asked includes the current round, so LoadLevel ends the game after toAsk rounds have
		// been completed.
		++asked;
		
		for(int i = 0; i < tickets.Length; ++i)
		{
			tickets[i].transform.position = ticketsStartPosition[i];
			tickets[i].transform.localScale = Vector3.one;
			
			SpriteRenderer [] sprites = tickets[i].GetComponentsInChildren<SpriteRenderer>();
			tickets[i].GetComponent<PolygonCollider2D>().enabled = true;
			
			foreach(SpriteRenderer sprite in sprites)
			{
				sprite.sortingLayerName = "Foreground1";
			}
			
			trainTicketHover[i].color = Color.white;
		}
		
		ticketToClick = 0;

		// Numbers must be set before SetOrder, which sorts them in place.
		ticketNumbers = SetNumberOnTickets();
		SetOrder();
		
		curentHover = trainTicketHover[ticketToClick].DOFade(0.0f, 1.0f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
		
		canClick = true;
	}
	
	private int [] SetNumberOnTickets()
	{
		Randomizer colorRandom = new Randomizer(ticketColor, false);
		
		List<int> numberList = new List<int>();
		
		for(int i = 0; i < tickets.Length; ++i)
		{
			int number = tickets[i].SetNumber();
			
			// The roll repeats until the number is unique; tickets need more possible numbers than
			// there are tickets.
			while(numberList.Contains(number))
			{
				number = tickets[i].SetNumber();
			}
			
			numberList.Add(number);
			
			// colorRandom's result picks the colour child shown on ticket i.
			ticketColor[i].setCurrentChildIndex(colorRandom.getRandom());
		}
		
		// The array is still in ticket order here; SetOrder sorts it.
		return numberList.ToArray();
	}
	
	private void SetOrder()
	{
		// arrowIndex cycles 0,1,0,1. Child 0 keeps ascending order and child 1 reverses it. For
		// example, {42,7,130} becomes 7,42,130 or 130,42,7.
		if (arrowIndex >= 2)
		{		
			arrowIndex = 0;
		}
		
		arrow.setCurrentChildIndex(arrowIndex);
		++arrowIndex;
		
		Array.Sort(ticketNumbers);
		
		if (arrow.CurrentChildIndex == 1)
			Array.Reverse(ticketNumbers);
	}
}
