/*
 * Counts down calls to AgresiveEnemyThrow and, when the count runs out, plays the throw animation,
 * raises MakeThrewSound and starts the Throw coroutine. Throw waits a quarter second, spawns an
 * arrow at the enemy's position and tweens it straight down to y = -3.5. When the tween ends,
 * ArrowHitDone is raised with the arrow, and then the arrow is destroyed. DangerSign is shown one
 * call before a throw and hidden when the throw fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Events;
using UnityEngine.Events;
using EduUtils.Visual;

public class AgresiveEnemy : MonoBehaviour {

    public Transform DangerSign;

    public bool actionOnSpawn;

    int initialActionRate;

    public Transform ArrowPrefab;

    public Animator anim;

    public int actionRate;

    public float vel;

    public event UnityAction<Transform> ArrowHitDone;

	// Use this for initialization
	void Start () {
        // Saved here so that every throw can reset the countdown to the inspector value.
        initialActionRate = actionRate;

        if (GetComponent<Animator>() != null)
        {
            anim = GetComponent<Animator>();
        }
        
    }

    public event UnityAction MakeThrewSound;

    public void AgresiveEnemyThrow()
    {
        // Setting the count to zero makes the decrement below give -1, so the first call throws at
        // once and DangerSign is never shown for it.
        if(actionOnSpawn)
        {
            actionOnSpawn = false;
            actionRate = 0;
        }
        actionRate--;
        // Example with actionRate 3: the first call gives 2, the second gives 1 and shows the
        // sign, and the third gives 0, which throws and resets the count to 3.
        if (actionRate == 1)
        {
            DangerSign.gameObject.SetActive(true);
        }
        if (actionRate <= 0)
        {         
            
            actionRate = initialActionRate;
            DangerSign.gameObject.SetActive(false);
            anim.Play("monstru_sulita_arunca");
           

            if(MakeThrewSound != null)
            {
                MakeThrewSound();
            }

            StartCoroutine(Throw());
        }
    }
    IEnumerator  Throw () {
        yield return new WaitForSeconds(0.25f);

        
        Transform arrow = Instantiate(ArrowPrefab, transform.position, Quaternion.identity);

        // vel is the tween duration in seconds, not a speed, so a larger value makes a slower
        // arrow.
        arrow.transform.DOMoveY(-3.5f, vel).SetEase(Ease.Linear).OnComplete(() =>
        {
            if(ArrowHitDone != null)
            {
                ArrowHitDone(arrow);
            }

            Destroy(arrow.gameObject);
        });
		
	}
}
