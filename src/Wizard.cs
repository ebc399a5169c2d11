using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using EduUtils.Visual;
using EduUtils.Events;

using UnityEngine.Events;

using DG.Tweening;

/// <summary>
/// Wizard.
/// </summary>
public class Wizard : MonoBehaviour {

	/// <summary>
	/// The shoot started.
	/// </summary>
	public event UnityAction ShootStarted;

	/// <summary>
	/// The shoot done.
	/// </summary>
	public event UnityAction ShootDone;

	/// <summary>
	/// The player death event.
	/// </summary>
	public event UnityAction PlayerDeathEvent;

	/// <summary>
	/// The manager.
	/// </summary>
	public MonsterGameManager manager;

	/// <summary>
	/// The current life.
	/// </summary>
	public ObjectSequenceNumberDisplay CurrentLife;

	/// <summary>
	/// The effective life.
	/// </summary>
	public ObjectSequenceNumberDisplay EffectiveLife;

	/// <summary>
	/// The current life.
	/// </summary>
	public int currentLife;

	/// <summary>
	/// The projectile.
	/// </summary>
	public ProjectileTracer projectile;

	/// <summary>
	/// The bullet prefab.
	/// </summary>
	public UnityEngine.Transform BulletPrefab;

	/// <summary>
	/// The launch point.
	/// </summary>
	public Transform LaunchPoint;

	/// <summary>
	/// The bullet.
	/// </summary>
	private Transform bullet;

	/// <summary>
	/// The vel.
	/// </summary>
	public float vel;

	/// <summary>
	/// The launched.
	/// </summary>
	public bool launched;

	/// <summary>
	/// The max bullet to shoot.
	/// </summary>
	public int maxBulletToShoot;

	/// <summary>
	/// The shoot decay.
	/// </summary>
	public float shootDecay;

	/// <summary>
	/// The bullets.
	/// </summary>
	[ReadOnly]
	public List<GameObject> Bullets;

	/// <summary>
	/// The can shoot.
	/// </summary>
	[ReadOnly]
	public bool canShoot = false;

	/// <summary>
	/// The can destroy.
	/// </summary>
	[ReadOnly]
	public bool canDestroy = false;

	/// <summary>
	/// The has bullet.
	/// </summary>
	[ReadOnly]
	public bool hasBullet = true;

	/// <summary>
	/// The go to.
	/// </summary>
	private Vector3 goTo = Vector3.zero;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		Init ();
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	void Init(){
		CurrentLife.setNumber (currentLife);
		EffectiveLife.setNumber (currentLife);
	}

	/// <summary>
	/// Shoot the specified dir.
	/// </summary>
	/// <param name="dir">Dir.</param>
	private void Shoot(Vector3 dir){
		bullet = GameObject.Instantiate (BulletPrefab, LaunchPoint.position, Quaternion.identity);
		Geom.launchObj (bullet.gameObject, LaunchPoint.position, dir, vel);
		Bullets.Add (bullet.gameObject);
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		if (canShoot) {
			// A volley fires on mouse release, only if the tracer's aim is valid and no volley is
			// in flight.
			if (Input.GetMouseButtonUp (0) && projectile.canShoot && !launched) {
				if (ShootStarted != null) {
					ShootStarted.Invoke ();
				}
				// All bullets of the volley aim at the tracer's end point as it was on release.
				goTo = projectile.circle.position;
				launched = true;

				StartCoroutine (ShootBullet (maxBulletToShoot));
			}
			// Destroyed bullets leave null entries; the volley counts as done once every entry is
			// null.
			hasBullet = hasBullets ();
			// Because Bullets is replaced only in ShootBullet, this can fire between spawns if all
			// earlier bullets are gone already.
			if (launched && !hasBullet) {
				if (ShootDone != null) {
					ShootDone.Invoke ();
				}
				launched = false;
				Bullets.Clear ();
			}

			// Destroying becomes allowed once all bullets of the volley have spawned.
			if (Bullets.Count >= maxBulletToShoot) {
				canDestroy = true;
			} else {
				canDestroy = false;
			}
			// Death is checked on the displayed number, which TakeLife clamps at 0.
			if (CurrentLife.currentNumber <= 0) {
				if (PlayerDeathEvent != null) {
					PlayerDeathEvent.Invoke ();
				}
				// canShoot blocks the whole Update afterwards, so the death event is raised only
				// once.
				canShoot = false;
			}
		}
	}

	/// <summary>
	/// Destroies all bullets.
	/// </summary>
	public void DestroyAllBullets(){
		foreach (GameObject bullet in Bullets) {
			if (bullet != null) {
				GameObject.Destroy (bullet.gameObject);
			}
		}
		Bullets.Clear ();
	}

	/// <summary>
	/// Hases the bullets.
	/// </summary>
	/// <returns><c>true</c>, if bullets was hased, <c>false</c> otherwise.</returns>
	bool hasBullets(){
		for (int i = 0; i < Bullets.Count; i++) {
			if (Bullets [i] != null) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shoots the bullet.
	/// </summary>
	/// <returns>The bullet.</returns>
	/// <param name="maxShoots">Max shoots.</param>
	IEnumerator ShootBullet(int maxShoots){
		// A new list each volley, so bullets of an earlier volley are no longer tracked.
		Bullets =  new List<GameObject>();
		for(int i=0;i<maxShoots;i++){
			Shoot (goTo);
			yield return new WaitForSeconds (shootDecay);
		}
		// An extra wait of a third of the volley time; 9 shots at 0.1 s gives 0.3 s.
		yield return new WaitForSeconds (shootDecay*maxShoots/3f);
		canDestroy = true;
	}

	/// <summary>
	/// Adds the bonus.
	/// </summary>
	/// <param name="bonus">Bonus.</param>
	/// <param name="type">Type.</param>
	public void AddBonus(int bonus, string type){
        if (string.Equals (type, "life")) {
			// The life bonus raises currentLife and the display, so the next TakeLife keeps it.
			int lifePoint = CurrentLife.currentNumber;
			lifePoint += bonus;
			currentLife = lifePoint;
			CurrentLife.setNumber(lifePoint);
        } else {
			maxBulletToShoot += bonus;
        }
	}

	/// <summary>
	/// Takes the life.
	/// </summary>
	/// <param name="lifeDamage">Life damage.</param>
	public void TakeLife(int lifeDamage){
		manager.DoBadSound (); 
		currentLife = currentLife - lifeDamage;
		// currentLife itself may go negative; only the displayed value is clamped at 0.
		if (currentLife < 0) {
			CurrentLife.setNumber (0);
		} else {
			CurrentLife.setNumber (currentLife);
		}
	}

}
