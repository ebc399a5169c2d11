using UnityEngine;
using EduUtils.Visual;

using DG.Tweening;

/// <summary>
/// Scroling bg.
/// </summary>
public class ScrolingBg : MonoBehaviour {

	/// <summary>
	/// The manager.
	/// </summary>
	public MonsterGameManager Manager;

	/// <summary>
	/// The bonus sequence.
	/// </summary>
	public ObjectSequence BonusSequence;

	/// <summary>
	/// The points.
	/// </summary>
	public float points = 0;

	/// <summary>
	/// The scroll speed.
	/// </summary>
	[ReadOnly]
	public float scrollSpeed;
	
	// Update is called once per frame
	void Update () {
		// Offset comes from total time, so a change of speed makes the texture jump, not ease.
		float offset = Time.time * scrollSpeed;
		Vector2 offsetVec = new Vector2 (0, offset);
		GetComponent<Renderer> ().material.mainTextureOffset = offsetVec;
	}

	/// <summary>
	/// Sets the speed.
	/// </summary>
	/// <param name="count">Count.</param>
	public void SetSpeed(float count){
		points = count;
		// For example, 250 points gives a scroll speed of 0.25 texture units per second.
		scrollSpeed = points / 1000;
	}
}
