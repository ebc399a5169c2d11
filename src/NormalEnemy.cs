using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;

using UnityEngine.Events;

using DG.Tweening;

public class NormalEnemy : AgresiveEnemy {

	/// <summary>
	/// The grid position.
	/// </summary>
	public GridPoint gridPosition;

	/// <summary>
	/// The life bar.
	/// </summary>
	public ScalingBar lifeBar;

	/// <summary>
	/// The max hp.
	/// </summary>
	public float maxHP = 50f;

	/// <summary>
	/// The current hp.
	/// </summary>
	public float currentHp;

	/// <summary>
	/// The is elite.
	/// </summary>
	[ReadOnly]
	public bool isElite = false;

	/// <summary>
	/// The ready to shoot.
	/// </summary>
	[ReadOnly]
	public bool readyToShoot = false;

	/// <summary>
	/// The has shield.
	/// </summary>
	[ReadOnly]
	public bool hasShield = false;

	/// <summary>
	/// The remove done.
	/// </summary>
	public event UnityAction<NormalEnemy> RemoveDone;

	/// <summary>
	/// Dos the hit.
	/// </summary>
	/// <param name="enemyDamage">Enemy damage.</param>
	public void DoHit(float enemyDamage){
		// HP may go below zero; removal is decided from the bar percentage, not from HP.
		currentHp -= enemyDamage;
		lifeBar.precentage = ScalingBar.calculatePrecentage (currentHp, maxHP);
		if (lifeBar.precentage <= 0) {
			// Listeners are told before Destroy so the manager drops the enemy from AllEnemies
			// while the object is still valid.
			if (RemoveDone != null) {
				RemoveDone.Invoke (this);
			}
			GameObject.Destroy (gameObject);
		}
	}

	/// <summary>
	/// Rounds the done.
	/// </summary>
	public virtual void RoundDone(){
		// The grid calls this only for elites after each step down.
		AgresiveEnemyThrow ();
	}
}
