/*
 * Keeps the jetpack fuel bar, the boost bar and the coin counter. Init starts a linear tween that
 * drains fuel to 0 over jetPackBarDecreaseValue seconds. Collecting a canister refills fuel and
 * restarts the drain with a time scaled to the new fill. Upgrade fills both bars and derives the
 * cannon start boost, fuel drain time and boost decay from the shop's bar percentages, capping
 * each at its max setting.
 */
using UnityEngine;
using EduUtils.Visual;
using DG.Tweening;

public class JetpackBoost : MonoBehaviour {
    public SantaShop shop;
    [Header("JETPACK SETUP")]
    public ScalingBar jetPackBar;
    public float jetPackBarDecreaseValue;
    public float jetPackBarIncreaseValue;

    [Header("BOOST SETUP")]
    public ScalingBar boostBar;
    public float boostBarDecreaseValue;
    public float boostBarIncreaseValue;

    [Header("COIN NUMBER SETUP")]
    public ObjectSequenceNumberDisplay CoinNumber;
    public int currentCoinNumber;

    Tween jetPackTween;

    [Header("DEFAULT SETUP")]
    public float maxCannonBoost;
    public float maxBoostBarDecayRate;
    public float maxFuelBarDecayRate;
    [ReadOnly]public float cannonStartBoost;
    float defaultBoost = 30f;
    /// <summary>
    /// Inspector drain time saved in Start, so each Upgrade computes the fuel time from it and not
    /// from an earlier upgrade.
    /// </summary>
    float defaulDecreaseValue;

	void Start () {
        defaulDecreaseValue = jetPackBarDecreaseValue;
	}

    public void Init() {
        jetPackTween = DOTween.To(getJetPackBarPrecentage, setJetPackBarPrecentage,0, jetPackBarDecreaseValue).SetEase(Ease.Linear);
      
    }
    public void  Upgrade() {
        jetPackBar.precentage = 100;
        boostBar.precentage = 100;
        // Example: a cannon bar at 40 gives 30 + 20 = 50, which is kept unless maxCannonBoost is
        // 50 or less.
        if(defaultBoost +shop.cannonBar.precentage / 2 >= maxCannonBoost){
            cannonStartBoost = maxCannonBoost;
        }
        else {
            cannonStartBoost = defaultBoost + shop.cannonBar.precentage / 2;
        }
        if(defaulDecreaseValue + shop.fuelBar.precentage/4 >= maxFuelBarDecayRate){
            jetPackBarDecreaseValue = maxFuelBarDecayRate;
        }
        else{
            jetPackBarDecreaseValue = defaulDecreaseValue + shop.fuelBar.precentage/4;
        }
        // Lowered from its current value rather than a saved default, with maxBoostBarDecayRate as
        // the floor.
        if (boostBarDecreaseValue - shop.boostBar.precentage / 100 <= maxBoostBarDecayRate) {
            boostBarDecreaseValue = maxBoostBarDecayRate;
        }
        else{
            boostBarDecreaseValue = boostBarDecreaseValue - shop.boostBar.precentage / 100;
        }
        
    }

    float getJetPackBarPrecentage() {
         return jetPackBar.precentage;
        
    }
    void setJetPackBarPrecentage(float v) {
        jetPackBar.precentage = v;
    }

    float getBoostBarPrecentage() {
        return boostBar.precentage;

    }
    void setBoostBarPrecentage(float v) {
        boostBar.precentage = v;
    }

    public void OnCoinCollect(int coinValue) {
        // Adds to the number the display shows, so the display holds the running total.
        currentCoinNumber = CoinNumber.currentNumber + coinValue;
        CoinNumber.setNumber(currentCoinNumber);
    }

    public void OnCanisterCollect() {
        setJetPackBarPrecentage(jetPackBar.precentage + jetPackBarIncreaseValue);

        jetPackTween.Kill();
    
        // Keeps the full-bar drain rate for the remaining fill. Example: 20 s per full bar at 50 %
        // gives 10 s.
        float drainTime = (jetPackBarDecreaseValue * jetPackBar.precentage) / 100;
            
            jetPackTween = DOTween.To(getJetPackBarPrecentage, setJetPackBarPrecentage,0, drainTime).SetEase(Ease.Linear);
    }
}
