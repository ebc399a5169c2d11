/*
 * Sets up one level: at start it checks the coin counts, gives randomly picked coins their face,
 * and passes the flying controller's gift and sound events outward as its own events.
 */
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.Events;

public class Map : MonoBehaviour
{
    public ObjectSequence[] Coins;
    Randomizer CoinRandom;
    public RocketSantaFlyController Santa;
	
	public event UnityAction CollectEvent;
	
	public int currency_1;
	public int currency_10;
	public int currency_50;

	public event UnityAction<int, bool> SantaSoundEvent;
	
	
	
	void Start()
	{
		// The three counts together may not exceed the coins placed in the scene; otherwise Start
		// throws before any handler is wired.
		if(currency_1+currency_10+currency_50 > Coins.Length)
		{
			throw new System.Exception("the number of coins is higher than all the coins on the stage");
		}
		CoinRandom = new Randomizer(Coins, false);
		Santa.CollectedGiftDelegate += Santa_CollectedGiftDelegate;
		Santa.SoundEvent += Santa_SoundEvent;
		SetCurrencyValue();
	}

	void Santa_SoundEvent(int soundIndex, bool stop){
		if(SantaSoundEvent != null){
			SantaSoundEvent(soundIndex, stop);
		}
	}
	
	void Santa_CollectedGiftDelegate ()
	{
		if(CollectEvent != null)
		{
			CollectEvent();
		}
	}
	
	void SetCurrencyValue()
	{
		for (int i = 0; i< currency_1 ; i++)
		{
			// The flying controller reads child index 0, 1 and 2 as coin values 1, 10 and 50.
			Coins[CoinRandom.getRandom(false)].setCurrentChildIndex(0);
		}
		for (int i = 0; i< currency_10 ; i++)
		{
			Coins[CoinRandom.getRandom(false)].setCurrentChildIndex(1);
		}
		for (int i = 0; i< currency_50 ; i++)
		{
			Coins[CoinRandom.getRandom(false)].setCurrentChildIndex(2);
		}
	}
}
