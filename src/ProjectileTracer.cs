using UnityEngine;
using System.Collections.Generic;

using EduUtils.Events;

/// <summary>
/// Projectile tracer.
/// </summary>
[RequireComponent (typeof(LineRenderer))]
public class ProjectileTracer : MonoBehaviour {

	/// <summary>
	/// The wizard.
	/// </summary>
	public Wizard wizard;

	/// <summary>
	/// The origin.
	/// </summary>
	public Transform Origin;

	/// <summary>
	/// The current reflections.
	/// </summary>
	public int currentReflections;

	/// <summary>
	/// The circle.
	/// </summary>
	public Transform circle;

	/// <summary>
	/// The t distance.
	/// </summary>
	public int tDistance = 20;

	/// <summary>
	/// The max reflections.
	/// </summary>
	public int maxReflections = 5;

	/// <summary>
	/// The default ray distance.
	/// </summary>
	public int defaultRayDistance = 100;

	/// <summary>
	/// The points.
	/// </summary>
	[SerializeField]
	private List<Vector3> Points;

	/// <summary>
	/// The lr.
	/// </summary>
	private LineRenderer lr;

	/// <summary>
	/// The can shoot.
	/// </summary>
	public bool canShoot = false;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		Points = new List<Vector3>();
		lr = transform.GetComponent<LineRenderer>();
	}

	/// <summary>
	/// Fixeds the update.
	/// </summary>
	void FixedUpdate(){
		// The aim point is flattened to z = 0 so the 2D rays and line stay in one plane.
		Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		target.z = 0f;
		if (!wizard.launched && wizard.canShoot) {
			// Aiming shows only with the button held, the rotation within ±0.4 quaternion z, and
			// the target at or above y = -4.
			if (Input.GetMouseButton(0) && transform.rotation.z <= 0.4f && transform.rotation.z >= -0.4f && target.y >= -4) {
				circle.gameObject.SetActive (true);
				canShoot = true;
				RaycastHit2D raycast = Physics2D.Raycast ((Vector2)Origin.position, (target - Origin.position).normalized, defaultRayDistance);
				currentReflections = 0;
				// The path is rebuilt from scratch every physics step, starting at the origin.
				Points.Clear ();
				Points.Add (Origin.position);
				if (raycast) {
					MakeProjectile ((Vector2)Origin.position, raycast);
				} else {
					// With nothing hit, the line ends tDistance units along the aim.
					Points.Add (Origin.position+ ((target - Origin.position).normalized * tDistance));
				}
				lr.enabled = true;
				lr.positionCount = Points.Count;
				lr.SetPositions (Points.ToArray ());
				circle.transform.position = Points [Points.Count - 1];
			} else {
				lr.enabled = false;
				circle.gameObject.SetActive (false);
			}
		} else {
			lr.enabled = false;
			circle.gameObject.SetActive (false);
			return;
		}
		// After aiming, canShoot uses a wider ±0.56 window, so a release slightly past the drawing
		// limit can still fire.
		if (transform.rotation.z <= 0.56f && transform.rotation.z >= -0.56f && target.y >= -4) {
			canShoot = true;
		} else {
			canShoot = false;
		}

	}

	/// <summary>
	/// Makes the projectile.
	/// </summary>
	/// <param name="origin">Origin.</param>
	/// <param name="hitData">Hit data.</param>
	void MakeProjectile(Vector2 origin, RaycastHit2D hitData){
		// The recursion is limited to maxReflections + 1 hit points; the default of 5 gives up to
		// 6 segments beyond the origin.
		if (currentReflections > maxReflections) {
			return;
		}

		Points.Add (hitData.point);
		currentReflections++;
		// The next ray continues along the incoming direction; it is not mirrored at the surface.
		Vector2 direction = (hitData.point - origin).normalized;
		// The ray starts exactly on the hit point, so it can hit the same collider again at once.
		RaycastHit2D raycast = Physics2D.Raycast (hitData.point, direction , defaultRayDistance);
		if (raycast) {
			MakeProjectile (hitData.point, raycast);
		} else {
			Points.Add (hitData.point + (direction * defaultRayDistance));
		}
    
	}
}
