using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils;

using DG.Tweening;

/// <summary>
/// Monster game manager.
/// </summary>
public class MonsterGameManager : CusomGameScript
{

    /// <summary>
    /// The PopFX.
    /// </summary>
    public AudioClip PopFX;

    /// <summary>
    /// The swishFX.
    /// </summary>
    public AudioClip swishFX;

	/// <summary>
	/// The puff FX.
	/// </summary>
	public AudioClip puffFX;

    /// <summary>
    /// The explosion FX.
    /// </summary>
    public ParticleSystemCleaner explosionFX;

	/// <summary>
	/// The destroy button.
	/// </summary>
	public Transform DestroyButton;

	/// <summary>
	/// The hit number.
	/// </summary>
	public Transform HitNumber;

	/// <summary>
	/// The bg.
	/// </summary>
	public ScrolingBg bg;

	/// <summary>
	/// The combo counter sequence.
	/// </summary>
	public ObjectSequenceNumberDisplay ComboCounterSequence;

	/// <summary>
	/// The projectile count sequence.
	/// </summary>
	public ObjectSequenceNumberDisplay ProjectileCountSequence;

	/// <summary>
	/// The bonus sequence.
	/// </summary>
	public ObjectSequence BonusSequence;

	/// <summary>
	/// The projectile start count.
	/// </summary>
	public int projectileStartCount;

	/// <summary>
	/// The points.
	/// </summary>
	public float points;

	/// <summary>
	/// The bonus point.
	/// </summary>
	public int bonusPoint;

	/// <summary>
	/// The current bonus.
	/// </summary>
	[ReadOnly]
	public int currentBonus;

	/// <summary>
	/// The wizard.
	/// </summary>
	public Wizard wizard;

	/// <summary>
	/// The grid.
	/// </summary>
	public MonsterGrid Grid;

	/// <summary>
	/// The enemies prefabs.
	/// </summary>
	public NormalEnemy[] EnemiesPrefabs;

	/// <summary>
	/// The rounds.
	/// </summary>
	public RoundPatternDefinition[] Rounds;

	/// <summary>
	/// The combo counter.
	/// </summary>
	public int comboCounter;

	/// <summary>
	/// The original combo size.
	/// </summary>
	private Vector3 comboOriginalScale;

	/// <summary>
	/// The round index.
	/// </summary>
	private int roundIndex;

	/// <summary>
	/// The s manager.
	/// </summary>
	private SoundManager sManager;

	/// <summary>
	/// The puff FX clip.
	/// </summary>
	private SoundClip puffFXClip;

    /// <summary>
    /// The swish FX clip.
    /// </summary>
    private SoundClip swishFXClip;

    /// <summary>
    /// The pop FX clip.
    /// </summary>
    private SoundClip PopFXClip;


    #region HELP CLASS

    /// <summary>
    /// Bonus type.
    /// </summary>
    public enum BonusType
	{

		/// <summary>
		/// The oneprojectile.
		/// </summary>
		ONEPROJECTILE,

		/// <summary>
		/// The twoprojectile.
		/// </summary>
		TWOPROJECTILE,

		/// <summary>
		/// The life.
		/// </summary>
		LIFE

	};

    #endregion HELP CLASS


    /// <summary>
    /// The bonus type array.
    /// </summary>
    public BonusType[] bonusType;

    /// <summary>
    /// The game done.
    /// </summary>
    [ReadOnly]
    public bool gameDone = false;


    /// <summary>
    /// The combo multiplier.
    /// </summary>
    public float comboMultiplier = 0.00001f;

	/// <summary>
	/// The points multiplier.
	/// </summary>
	public float pointsMultiplier = 0.1f;

	/// <summary>
	/// The player damage.
	/// </summary>
	public float playerDamage = 10f;

	/// <summary>
	/// The enemy damage.
	/// </summary>
	public float enemyDamage = 10f;

	/// <summary>
	/// The bonus arr.
	/// </summary>
	public int[] bonusArr = new int[]{ };

	/// <summary>
	/// The all enemies.
	/// </summary>
	[ReadOnly]
	public List<NormalEnemy> AllEnemies = new List<NormalEnemy>();

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// Sound state is reset before the clips are registered, so a restarted scene does not keep
		// clips from an earlier run.
		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		puffFXClip = sManager.addSound (puffFX, "SFX");
        swishFXClip = sManager.addSound(swishFX, "SFX");
        PopFXClip = sManager.addSound(PopFX, "SFX");

        // Handlers must be attached before StartRound, because the first round already enables
        // shooting through MoveMonsters.
        wizard.ShootStarted += Wizard_ShootStarted;
		wizard.ShootDone += Wizard_ShootDone;
		wizard.PlayerDeathEvent += Wizard_PlayerDeathEvent;
		DestroyButton.gameObject.AddComponent<MouseEventSystem>().MouseEvent += DestroyOnClick;
		// The inspector scale is kept so the combo counter can return to it once a combo drops to
		// ten or below.
		comboOriginalScale = ComboCounterSequence.transform.localScale;
		// Shows the starting volley size before any bonus can change it.
		ProjectileCountSequence.setNumber (projectileStartCount);
		StartRound ();
	}

	public void DoBadSound()
	{
		sManager.Play (puffFXClip);
	}

    /// <summary>
    /// Wizards the player death event.
    /// </summary>
    void Wizard_PlayerDeathEvent ()
	{
		gameDone = true;
		wizard.gameObject.SetActive (false);
		GameEnd (false);
	}

	/// <summary>
	/// Destroies of method.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="type">Type.</param>
	void DestroyOnClick (GameObject target, MouseEventType type)
	{
		// Only a click counts, and only while the wizard allows it; canDestroy is cleared first so
		// a second click in the same volley does nothing.
		if (type == MouseEventType.MOUSE_CLICK && wizard.canDestroy) {
			wizard.canDestroy = false;
			wizard.DestroyAllBullets ();
			// launched is cleared by hand because the wizard's own check would not run ShootDone
			// again after the bullets are gone.
			wizard.launched = false;
			Wizard_ShootDone ();
		}
	}

	/// <summary>
	/// Wizards the shoot done.
	/// </summary>
	void Wizard_ShootDone ()
	{
		// Every finished volley, natural or cut short, advances to the next round and moves the
		// monsters one row down.
		StartRound ();
	}

	/// <summary>
	/// Wizards the shoot started.
	/// </summary>
	void Wizard_ShootStarted ()
	{
		// The combo counts hits within a single volley only.
		comboCounter = 0;
	}

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	void FixedUpdate(){
		if (!gameDone) {
			if (wizard.canDestroy) {
				DestroyButton.gameObject.SetActive(true);
			} else {
				DestroyButton.gameObject.SetActive(false);
			}
			// A two-digit count needs its second digit moved right.
			if(ProjectileCountSequence.currentNumber >= 10){
				ProjectileCountSequence.numbers[1].transform.localPosition = new Vector3(0.1939998f, -0.612f, 0);
			} else {
				ProjectileCountSequence.numbers[1].transform.localPosition = new Vector3(0f, -0.612f, 0);
			}

			// The win needs both an empty enemy list and no live bullets, so a volley still in
			// flight finishes first.
			if (NoMoreEnemies () && !wizard.hasBullet) {
				wizard.gameObject.SetActive (false);
				gameDone = true;
				GameEnd (true);
			} else {
				// The combo display appears only above ten hits, and grows with the count: 20 hits
				// gives scale 0.5 + 20/100 = 0.7.
				if (comboCounter > 10) {
					ComboCounterSequence.gameObject.SetActive (true);
					ComboCounterSequence.setNumber (comboCounter);
					Vector3 currentScale = ComboCounterSequence.transform.localScale;
					currentScale.x = 0.5f + (float)comboCounter / 100f;
					currentScale.y = 0.5f + (float)comboCounter / 100f;
					currentScale.z = 0.5f + (float)comboCounter / 100f;
					ComboCounterSequence.transform.localScale = currentScale;
				} else {
					ComboCounterSequence.transform.localScale = comboOriginalScale;
					ComboCounterSequence.gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// No more enemies.
	/// </summary>
	/// <returns><c>true</c>, if more enemies was noed, <c>false</c> otherwise.</returns>
	bool NoMoreEnemies(){
		// Counts only enemies still in the list; enemies removed by death or by reaching the
		// bottom are already gone.
		return AllEnemies.Count <= 0;
	}

	/// <summary>
	/// Games the end.
	/// </summary>
	/// <param name="good">If set to <c>true</c> good.</param>
	void GameEnd(bool good){
		Debug.Log (good?"END GAME GOOD!":"END GAME BAD!");
		if (good) {
			// die receives 1 on a win and 0 on a loss.
			die (1);
		} else {
			die (0);
		}
	}

	/// <summary>
	/// Starts the round.
	/// </summary>
	void StartRound(){
		// When the rounds run out, no new wave spawns but the existing monsters still move down.
		if (roundIndex < Rounds.Length) {
			RoundPatternDefinition currentRound = Rounds[roundIndex];
			// The index advances before the null check, so an empty slot in Rounds is skipped
			// permanently; that call also skips the move.
			roundIndex++;
			if (currentRound == null) {
				return;
			} 
			// The volley size resets to projectileStartCount every round, which discards any
			// projectile bonus added to maxBulletToShoot.
			wizard.maxBulletToShoot = projectileStartCount;
			foreach( MonsterDefinition md in currentRound.Monsters){
				// New monsters always spawn in row 0 at their spawnCell; the prefab is chosen by
				// the monsterType enum value.
				NormalEnemy enemy = GameObject.Instantiate<NormalEnemy>(EnemiesPrefabs[(int)md.monsterType], Grid[0][md.spawnCell].transform.position, Quaternion.identity);
				ObjectSequence obj = enemy.GetComponentInChildren<ObjectSequence>();
				// The visual child index is 0 for AGRESIVE and 1 for every other type.
				int index = md.monsterType == MonsterDefinition.MonsterType.AGRESIVE?0:1;
				obj.setCurrentChildIndex(index);
				enemy.maxHP = md.hp;
				enemy.currentHp = md.hp;
				enemy.isElite = md.isElite;
				enemy.actionRate = md.actionRate;
				enemy.actionOnSpawn = md.DoActionOnSpawn;
				enemy.hasShield = md.hasShield;
				// The enemy is parented to its cell, because MoveMonsters finds the current cell
				// through transform.parent.
				enemy.transform.SetParent(Grid[0][md.spawnCell].transform);
				enemy.transform.localPosition = Vector3.zero;
				enemy.transform.DOScale(1, 0.3f).SetEase(Ease.Linear);
				enemy.gridPosition = new GridPoint(0, md.spawnCell);
				AllEnemies.Add(enemy);
				enemy.RemoveDone += Enemy_RemoveDone;
                enemy.gameObject.GetOrAddComponent<ColliderEventSystem> ().ColliderEntered += ProjectileHit;
				// Only elites subscribe to arrow and throw events, so non-elite enemies never cost
				// a life this way.
				if (md.isElite) {
					enemy.ArrowHitDone += ShieldHit;
                    enemy.MakeThrewSound += Enemy_MakeThrewSound;
				}
			}
		} 
		StartCoroutine (MoveMonsters ());

	}

    private void Enemy_MakeThrewSound()
    {
        sManager.Play(swishFXClip);
    }

    /// <summary>
    /// Monsteres the remove done.
    /// </summary>
    /// <param name="enemy">Enemy.</param>
    void Enemy_RemoveDone(NormalEnemy enemy){
				AllEnemies.Remove (enemy);
			}
			
			/// <summary>
			/// Projectiles the hit.
			/// </summary>
			/// <param name="eventTarget">Event target.</param>
			/// <param name="other">Other.</param>
	void ProjectileHit(ColliderEventSystem eventTarget, Collider2D other){
        sManager.Play(PopFXClip);
		// Damage grows with the combo and is rounded: with damage 10, multiplier 0.00001 and a
		// combo of 50, the result is round(10.005) = 10.
		float damage = Mathf.Round (playerDamage + playerDamage * (comboCounter * comboMultiplier));
		eventTarget.gameObject.GetComponent<NormalEnemy>().DoHit(damage);
		// The combo is incremented after the damage is computed, so the first hit of a volley uses
		// a combo of 0.
		comboCounter++;
		Vector3 position = eventTarget.transform.position + Random.insideUnitSphere * 0.5f;
		UnityEngine.Transform hitNumber = GameObject.Instantiate( HitNumber, position, Quaternion.identity);
		ObjectSequenceNumberDisplay number = hitNumber.GetComponentInChildren<ObjectSequenceNumberDisplay> ();
		number.setNumber ((int)damage);
		hitNumber.DOScale (0.7f, 0.15f).SetEase (Ease.Linear);
		// The second tween starts just after the first ends (0.155 against 0.15), giving a pop-up
		// then shrink before the object is destroyed at 0.32 s.
		hitNumber.DOScale (0.5380653f, 0.15f).SetEase (Ease.Linear).SetDelay (0.155f);
		GameObject.Destroy(hitNumber.gameObject, 0.32f);
		// bonusPoint counts every hit, but is compared against thresholds only while the combo is
		// above ten; a threshold passed at a lower combo is given at the next hit above ten.
		bonusPoint++;
		if (comboCounter > 10) {
			points += 1 + pointsMultiplier;
			// Once every threshold is given, no more bonuses come.
			if (currentBonus < bonusArr.Length && bonusPoint >= bonusArr [currentBonus]) {
                GiveBonus();
				currentBonus++;
			}
		} else {
			points++;
		}
	}

    /// <summary>
    /// Gives the bonus.
    /// </summary>
    private void GiveBonus() {
        ObjectSequence bonus =  GameObject.Instantiate(BonusSequence, new Vector3(bg.transform.position.x,4,-1), Quaternion.identity);
        // The enum value is used both as the sprite index and as the projectile amount added.
        bonus.setCurrentChildIndex((int)bonusType[currentBonus]);
        switch (bonusType[currentBonus])
        {
            case BonusType.ONEPROJECTILE:
                {
                    wizard.AddBonus((int)bonusType[currentBonus], "");
                    break;
                }
            case BonusType.TWOPROJECTILE:
                {
                    wizard.AddBonus((int)bonusType[currentBonus], "");
                    break;
                }
            case BonusType.LIFE:
                {
                    // A life bonus adds 10 to the displayed life number.
                    wizard.AddBonus(10, "life");
                    break;
                }
        }

		bonus.transform.DOMoveY (-4, 1.5f).SetEase (Ease.Linear).OnComplete (() => {
			GameObject.Destroy(bonus.gameObject);
			// The projectile display is refreshed only after the falling animation ends.
			ProjectileCountSequence.setNumber(wizard.maxBulletToShoot);
		}
		);

    }

    /// <summary>
    /// Moves the monsters.
    /// </summary>
    IEnumerator MoveMonsters(){
		// Shooting is locked for the whole move: 0.3 s before and 0.5 s during the 0.5 s tweens.
		wizard.canShoot = false;
		yield return new WaitForSeconds (0.3f);
		// Background speed follows total points at the start of each round.
		bg.SetSpeed (points);
		foreach (NormalEnemy enemy in AllEnemies) {
			EnemyCell cell = enemy.transform.parent.GetComponent<EnemyCell>();
			// Enemies with a row below step down; enemies already in the last row leave the grid
			// and cost a life.
			if(Grid.hasBelow(cell)) {
				GridPoint bellowCell = Grid.getPositionBelow(cell);
				enemy.transform.
					DOMove(Grid[bellowCell.x][bellowCell.y].transform.position, 0.5f).
						SetEase(Ease.Linear).
						OnComplete(()=>{
					// Grid position and parent are updated only when the tween ends, so the cell
					// lookup stays on the old cell until then.
					enemy.gridPosition = bellowCell;
					enemy.transform.SetParent(Grid[bellowCell.x][bellowCell.y].transform);
                    if (enemy.isElite) {
                        enemy.RoundDone();
                    }
					cell = Grid[bellowCell.x][bellowCell.y].GetComponent<EnemyCell>();
					if(!Grid.hasBelow(cell)){
						// The danger sign appears once an enemy reaches the last row, one round
						// before it costs a life.
						enemy.DangerSign.gameObject.SetActive(true);
					}
				});
			}else{
				enemy.DangerSign.gameObject.SetActive(false);
				enemy.transform.DOLocalMoveY(-1, 0.5f).SetEase(Ease.Linear).OnComplete(()=>{
					// Reaching the bottom is handled like an elite hit: the enemy is removed and
					// the player loses enemyDamage life.
					ShieldHit(enemy.transform);
				});

			}
		}
		yield return new WaitForSeconds (0.5f);
		wizard.canShoot = true;
	}

	/// <summary>
	/// Shields the hit.
	/// </summary>
	/// <param name="target">Target.</param>
	void ShieldHit(Transform target){
		if(target.GetComponent<NormalEnemy>()){
			// Removal from the list happens before Destroy, so the win check stops counting this
			// enemy at once.
			AllEnemies.Remove(target.GetComponent<NormalEnemy>());
		}
		GameObject.Instantiate (explosionFX, target.transform.position, Quaternion.identity);
		GameObject.Destroy (target.gameObject);
		// The enemyDamage field, 10 by default, is truncated to int here.
		wizard.TakeLife ((int)enemyDamage);
	}
}
