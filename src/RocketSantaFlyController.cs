/*
 * Drives the flying character. The first click fires it from a cannon with an upward speed that
 * decays to cruising speed. After that, holding the mouse or the boost button spends boost bar for
 * extra rise, and the body drifts toward the pointer's x. Triggers collect coins, gifts and fuel,
 * passing values to the jetpack object and raising events for the level. When both bars are empty
 * the flight is lost: the flier falls, opens a parachute past a fall speed, turns immune and earns
 * bonus coins from the height reached. Sound requests go out through SoundEvent as an index and a
 * stop flag.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using DG.Tweening;
using UnityEngine.Events;

public class RocketSantaFlyController : MonoBehaviour
{
	[Header("SANTA SETUP")]
	public FollowerCam cam;
    public JetpackBoost jetPack;
	public Rigidbody2D SantaRb;
	public Transform RocketSmoke;
	public Transform Parachute;
	public Transform Shoop;
	public Transform LeftArrow;
	public Transform RightArrow;
	public Transform BoostButton;
    public event UnityAction<int, bool> SoundEvent;
    [ReadOnly]
    public int CollectedGifts; 
    public int ToCollect;
    public float originalBoost;
    public float rocketFlyBoost;
    public float riseBoostValue;
    /// <summary>
    /// Shake amplitude restarts at shake_intensity on each boost and drops by shake_decay per shake
    /// step until it is no longer above zero.
    /// </summary>
    public float shake_decay = 0.002f;
    public float shake_intensity = .1f;
    private Vector3 originPosition;
    private Quaternion originRotation;
    private float temp_shake_intensity = 0;
    private bool launched;
    private bool launchDone;
    private bool boost;
    public float smooth;
    private float currentYposition;
    public float minYposition;
    [ReadOnly]
    public Vector3 startPosition;
    public Transform Point;
    public float moveSpeed=.004f;
    private Vector3 CamStartPosition;
    /// <summary>
    /// Once set, pickups and boost input are ignored; Update sets it when both bars run out or the
    /// parachute opens.
    /// </summary>
    public bool isImune;
	
	public event UnityAction CollectedGiftDelegate;
	
	private bool defeat;
	
	private ObjectSequence Santa;
	
	private bool parachuteIsOpen;
	
	
	
	void Start()
	{
		CamStartPosition = cam.transform.position;
        startPosition = transform.position;
		gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += RocketSantaFlyController_TriggerEntered;
		Santa = GetComponent<ObjectSequence>();
		BoostButton.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnBoostButtonClick;
		LeftArrow.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnLeftArrowClick;
		RightArrow.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnRightArrowClick;
	}

	void OnBoostButtonClick(GameObject target, MouseEventType type)
	{	
        if(isImune)
        {
            return;
        }
		// Boost input counts only after the cannon launch has slowed to cruising speed and before
		// defeat.
		if (launchDone && defeat == false)
		{
			if (type == MouseEventType.DOWN || type == MouseEventType.PRESSED)
			{
                boost = true;
                if(SoundEvent != null){
                    SoundEvent(0, false);
                }
                rocketFlyBoost = originalBoost + riseBoostValue;
				RocketSmoke.gameObject.SetActive(true);
				// Each press or held event drains boostBarDecreaseValue and replaces the vertical
				// speed with originalBoost plus riseBoostValue.
				jetPack.boostBar.precentage -= jetPack.boostBarDecreaseValue;
                SantaRb.velocity = new Vector3(0, rocketFlyBoost, 0);
                ShakeSanta();
			}
			if (type == MouseEventType.UP || type == MouseEventType.EXIT)
			{
                boost = false;
                if(SoundEvent != null){
                    SoundEvent(0, true);
                }
                // On release the smoke goes out only when boost remains but the jetpack is empty.
                if(jetPack.boostBar.precentage > 0 && jetPack.jetPackBar.precentage <= 0 && RocketSmoke.gameObject.activeSelf)
				{
					RocketSmoke.gameObject.SetActive(false);
				}
                temp_shake_intensity = 0;
                rocketFlyBoost = originalBoost;
                currentYposition = this.transform.position.y;
                minYposition = currentYposition - minYposition;
			}
            // The shake moves the body to a random point within the current amplitude of the pose
            // ShakeSanta recorded, tilts the rotation's x part and lowers the amplitude.
            if ( temp_shake_intensity > 0 )
            {
                transform.position = originPosition + Random.insideUnitSphere * temp_shake_intensity;
                transform.rotation = new Quaternion(originRotation.x + Random.Range(-temp_shake_intensity, temp_shake_intensity) * .2f, originRotation.y, originRotation.z , originRotation.w);
                temp_shake_intensity -= shake_decay;
            }
		}
	}

	void OnRightArrowClick(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.DOWN || type == MouseEventType.PRESSED)
        {
            // The aim point moves 0.25 per event and only while at or inside x 8, so from 8 it can
            // reach 8.25; the left arrow mirrors this at -8.
            if (Point.position.x <= 8)
            {
                Vector3 pointPosition = Point.position;
                pointPosition.x += 0.25f;
                Point.position = pointPosition;
            }

		}
	}

	void OnLeftArrowClick(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.DOWN || type == MouseEventType.PRESSED)
        {
            if (Point.position.x >= -8)
            {
                Vector3 pointPosition = Point.position;
                pointPosition.x -= 0.25f;
                Point.position = pointPosition; 
            }

		}
	}
	
	void RocketSantaFlyController_TriggerEntered (ColliderEventSystem eventTarget, Collider2D other)
	{
		// Touching the camera-tagged trigger puts the camera and the flier back at their start
		// positions, even while immune.
		if(other.tag == "MainCamera")
		{
			cam.transform.position = CamStartPosition;
            ResetSanta();
            Shoop.gameObject.SetActive(true);
		}
		if(isImune)
		{
			return;
		}
		if(other.tag == "coin") 
		{
            if(SoundEvent != null){
                SoundEvent(1, false);
            }
			// The coin's value comes from the child its parent sequence shows, matching the faces
			// Map sets; any other index leaves -1.
			int coinValue = -1;
            ObjectSequence OS = other.transform.parent.GetComponent<ObjectSequence>();
            switch (OS.CurrentChildIndex)
            {
                case 0:
                    coinValue = 1;
                    break;
                case 1:
                    coinValue = 10;
                    break;
                case 2:
                    coinValue = 50;
                    break;
            }
            // The collider is turned off at once so the coin cannot count twice while it jumps;
            // the value is credited and the coin destroyed only when the jump ends.
            other.enabled = false;
            other.transform.parent.DOLocalJump(jetPack.CoinNumber.transform.position, 2.5f, 1, 0.5f, false).SetEase(Ease.Linear).OnComplete(() => 
                {
				jetPack.OnCoinCollect(coinValue);
				GameObject.Destroy(other.transform.parent.gameObject);
			});
		}
		if(other.tag == "gift") 
		{
            if(SoundEvent != null){
                SoundEvent(1, false);
            }
			// The gift is destroyed at once, and the event lets Map forward the pickup to the game
			// manager's counter.
			GameObject.Destroy(other.gameObject);
			if(CollectedGiftDelegate != null)
			{
				CollectedGiftDelegate();
			}
		}
        if (other.tag == "fuel")
        {
            if(SoundEvent != null){
                SoundEvent(1, false);
            }
            GameObject.Destroy(other.gameObject);
            jetPack.OnCanisterCollect();
        }
	}

	/// <summary>
	/// Puts the flier back at its start with no speed and no gravity, leaving the launched and
	/// defeat flags as they are.
	/// </summary>
	void ResetSanta(){
        transform.position = startPosition;
        SantaRb.gravityScale = 0;
        SantaRb.velocity = Vector2.zero;
        Parachute.gameObject.SetActive(false);
        RocketSmoke.gameObject.SetActive(true);
	}
	
	void Update()
	{
        // && binds tighter than ||, so this means both bars empty, or the parachute open; either
        // way the rest of Update is skipped.
        if (jetPack.jetPackBar.precentage <= 0 && jetPack.boostBar.precentage <=0 || parachuteIsOpen)
        {
            if(!isImune)
            {
                isImune = true;
                // The isImune check makes this run once, so bonus coins are added a single time.
                CalcBonusCoins();
            }
            return;
        }
        if (launchDone && defeat == false && jetPack.boostBar.precentage > 0)
        {
            // GetMouseButton is true on every frame the button is held, so the drain and the
            // velocity reset repeat each frame, on top of the boost button's own handler.
            if (Input.GetMouseButton(0))
            {
                boost = true;
                if(SoundEvent != null){
                    SoundEvent(0, false);
                }
                rocketFlyBoost = originalBoost + riseBoostValue;
                RocketSmoke.gameObject.SetActive(true);
                jetPack.boostBar.precentage -= jetPack.boostBarDecreaseValue;
                SantaRb.velocity = new Vector3(0, rocketFlyBoost, 0);
                ShakeSanta();
            }  
            if (Input.GetMouseButtonUp(0))
            {
                boost = false;
                if(SoundEvent != null){
                    SoundEvent(0, true);
                }
                if(jetPack.boostBar.precentage > 0 && jetPack.jetPackBar.precentage <= 0 && RocketSmoke.gameObject.activeSelf)
                {
                    RocketSmoke.gameObject.SetActive(false);
                }
                temp_shake_intensity = 0;
                rocketFlyBoost = originalBoost;
                currentYposition = this.transform.position.y;
                minYposition = currentYposition - minYposition;
            }
            if ( temp_shake_intensity > 0 )
            {
                transform.position = originPosition + Random.insideUnitSphere * temp_shake_intensity;
                transform.rotation = new Quaternion(originRotation.x + Random.Range(-temp_shake_intensity, temp_shake_intensity) * .2f, originRotation.y,originRotation.z, originRotation.w);
                temp_shake_intensity -= shake_decay;
            }
        }
        if(jetPack.jetPackBar.precentage <= 0 && jetPack.boostBar.precentage <= 0)
        {
            if(SoundEvent != null && RocketSmoke.gameObject.activeSelf){
                SoundEvent(0, true);
            }
            if(RocketSmoke.gameObject.activeSelf){
                RocketSmoke.gameObject.SetActive(false);
            }
        }
	}

    void CalcBonusCoins()
    {
        // The distance to a point sharing start's x and z but the current y, so only the height
        // gained or lost counts. Example: 37 units gives 18.5, and Convert.ToInt32 rounds half to
        // even, adding 18 coins.
        float yPos = Vector3.Distance(startPosition, new Vector3(startPosition.x, transform.position.y, startPosition.z));
        jetPack.CoinNumber.currentNumber += System.Convert.ToInt32(yPos/2);
    }

	void FixedUpdate()
    {
        if (launched == true && !parachuteIsOpen)
        {
            // The target is the pointer's world x taken at the flier's own screen height; z is
            // zeroed to stay on the 2D plane.
            Vector3 posDire = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Camera.main.WorldToScreenPoint(transform.position).y));
            posDire.z = 0;
            // moveSpeed is the fraction of the gap closed each physics step, so 0.004 closes 0.4%
            // per step.
            transform.position = Vector3.Lerp(transform.position, posDire, moveSpeed);
            Vector3 dir = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position);
            dir.Normalize();
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // The angle from the flier to the pointer is clamped to 60–120 degrees, so after
            // subtracting 90 the tilt stays within 30 degrees either side of upright.
            angle = Mathf.Clamp(angle, 60, 120);
            Quaternion deltaRotation = Quaternion.Euler(0, 0, angle - 90);
            transform.rotation = Quaternion.Lerp(transform.rotation, deltaRotation, Time.deltaTime * smooth);
        }
		
		
		if(defeat)
		{
			RocketSmoke.gameObject.SetActive(false);
			// The parachute opens once the fall is faster than 35 units per second downward: speed
			// is zeroed, gravity drops to 0.08, the camera stops following on y and the sprite
			// switches to child 1.
			if(SantaRb.velocity.y < -35 && parachuteIsOpen == false)
			{
				cam.followOnY = false;
				transform.eulerAngles = Vector3.zero;
				if(parachuteIsOpen == false)
				{
					SantaRb.velocity = Vector2.zero;
				}
				SantaRb.gravityScale = 0.08f;
				if(Parachute.gameObject.activeSelf == false)
				{
					Parachute.gameObject.SetActive(true);
				}
                 RocketSmoke.gameObject.SetActive(false);
				Santa.setCurrentChildIndex(1);
				parachuteIsOpen = true;
			}
		}
		else
		{
            // Both bars empty marks defeat; from the next step the parachute branch runs instead.
            if (jetPack.jetPackBar.precentage <= 0 && jetPack.boostBar.precentage <= 0)
            {
                defeat = true;
                boost = false;
            }
            // With the jetpack empty while boost is held, this step leaves velocity alone;
            // otherwise the smoke goes out and gravity 2 pulls the flier down.
            if (jetPack.jetPackBar.precentage <= 0)
            {
                if(boost)
                {
                    return;
                }
                // The boost sound is stopped once, when the smoke goes out, so collect sounds play on.
                if(SoundEvent != null && RocketSmoke.gameObject.activeSelf){
                    SoundEvent(0, true);
                }
				RocketSmoke.gameObject.SetActive(false);
                SantaRb.gravityScale = 2;
            }
            else
            {

                // The first click fires the cannon: jetPack.Init runs and the upward speed starts
                // at cannonStartBoost.
                if (Input.GetMouseButtonDown(0) && launched == false)
                {
                    if(SoundEvent != null){
                        SoundEvent(3, false);
                    }
                    jetPack.Init();
                    rocketFlyBoost = jetPack.cannonStartBoost;
                    launched = true;
                }
                if (launched)
                {
                    // Boost sound index 0 is requested every launched step; the manager starts it
                    // only when it is not already playing.
                    if(SoundEvent != null){
                        SoundEvent(0, false);
                    }
                    // Launch speed falls by 0.5 each physics step until it reaches originalBoost,
                    // which sets launchDone and allows boosting. Example: cannonStartBoost 20 and
                    // originalBoost 10 take 20 steps.
                    rocketFlyBoost -= .5f;
                    if (rocketFlyBoost <= originalBoost)
                    {
                        launchDone = true;
                        rocketFlyBoost = originalBoost;
                    }
                }
                // Camera follow starts once the flier climbs to y -2.5; ShowMap disables it for
                // each new level.
                if (transform.position.y >= -2.5f)
                {
                    cam.enabled = true;
                }
                if (launched)
                {
                    SantaRb.velocity = new Vector3(0, rocketFlyBoost, 0);
                }
			}
		}
	}

    void ShakeSanta()
    {
        originPosition = transform.position;
        originRotation = transform.rotation;
        temp_shake_intensity = shake_intensity;
    }
}
