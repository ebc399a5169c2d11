/*
 * Lets the player spend currency on three upgrade bars. Each button spends its price and adds the
 * same number to its bar's percentage. Closing hides the shop and raises OnUpgradeCompllete, which
 * the game manager uses to start a new level. Enabling the shop refreshes the shown prices.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using UnityEngine.Events;

public class SantaShop : MonoBehaviour
{
    public Transform boostBtn;
    public Transform fuelBtn;
    public Transform cannonBtn;
    public Transform CloseButton;
    public ObjectSequenceNumberDisplay Currency;
    public ObjectSequenceNumberDisplay BoostNumber;
    public ObjectSequenceNumberDisplay FuelNumber;
    public ObjectSequenceNumberDisplay CannonNumber;
    public ScalingBar boostBar;
    public ScalingBar fuelBar;
    public ScalingBar cannonBar;
    public int boostPrice;
    public int fuelPrice;
    public int cannonPrice;
    public event UnityAction OnUpgradeCompllete;
    public event UnityAction ButtonClickEvent;

    void Start()
    {
        boostBtn.gameObject.AddComponent<MouseEventSystem>().MouseEvent += onBoostButtonClick;
        fuelBtn.gameObject.AddComponent<MouseEventSystem>().MouseEvent += onFuelButtonClick;
        cannonBtn.gameObject.AddComponent<MouseEventSystem>().MouseEvent += onCannonButtonClick;
        CloseButton.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnCloseButtonClick;
    }

    void OnCloseButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
			gameObject.SetActive(false);
            if(OnUpgradeCompllete != null)
            {
                OnUpgradeCompllete();
            }
        }
    }

    void onCannonButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            Upgrade(cannonBar, cannonPrice);
        }
    }

    void onFuelButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            Upgrade(fuelBar, fuelPrice);
        }
    }

    void onBoostButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            Upgrade(boostBar, boostPrice);
        }
    }

    /// <summary>
    /// The click sound is requested before any check, so it plays even when nothing is bought. A
    /// bar at 100 or more is not charged; otherwise the price is added as percent only when the
    /// currency covers it. Example: 30 currency and price 25 leaves 5 and adds 25 to the bar.
    /// </summary>
    void Upgrade(ScalingBar bar, int price)
    {
        if(ButtonClickEvent != null)
        {
            ButtonClickEvent();
        }
        if(bar.precentage >= 100)
        {
            return;
        }
        if(Currency.currentNumber >= price)
        {
            bar.precentage += price;
            if (Currency.currentNumber - price < 0)
            {
                Currency.setNumber(0);
            }
            else
            {
                Currency.currentNumber -= price;
            }
        }
    }

    /// <summary>
    /// OnEnable runs each time the shop is shown, so the price labels are set again on every
    /// opening.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        BoostNumber.setNumber(boostPrice);
        FuelNumber.setNumber(fuelPrice);
        CannonNumber.setNumber(cannonPrice);
    }
}
