/*
 * Handles a projectile's trigger hits and lifetime. The first trigger entry only sets leftShield.
 * Later hits on anything not tagged "laser" and not named with "cell" spawn PunchFX at that
 * object, and a hit on a "laser" destroys the bullet. Update also destroys it once it falls below
 * y = -6.
 */
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;






public class Bullet : MonoBehaviour {

    [ReadOnly]
    public bool leftShield;
    public ParticleSystemCleaner PunchFX;

	void Start () {
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += Bullet_ColliderEntered;
	}

    void Bullet_ColliderEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // The very first trigger entry is used up only to set the flag, so it never spawns an
        // effect or destroys the bullet.
        if(!leftShield)
        {
            leftShield = true;
            return;
        }

        if(other.tag != "laser" && !other.name.Contains("cell"))
        {
            Instantiate(PunchFX, other.transform.position, Quaternion.identity);
        }

        if(other.tag == "laser")
        {
            Destroy(gameObject);
        }

    }

	// Update is called once per frame
	void Update () {
        // Turns off collisions between layer 8 and itself; this is a global physics setting,
        // repeated every frame.
        Physics2D.IgnoreLayerCollision(8, 8);

	    if (transform.position.y < -6)
        {
            Destroy(gameObject);
        }
	}
}
