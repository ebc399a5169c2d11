/*
 * Checks a round's monster layout and keeps each monster's defaults in step with its type while
 * editing. On start, it rejects layouts where two monsters share a spawn cell. In the editor when
 * not playing, Update remembers the list length and each monster's type. A length change rebuilds
 * that record, and a type change at a known index reapplies that entry's defaults.
 */
using UnityEngine;
using System.Collections.Generic;

using EduUtils.GameUtil;
using EduUtils.Visual;

using DG.Tweening;

/// <summary>
/// Round pattern definition.
/// </summary>
[ExecuteInEditMode]
public class RoundPatternDefinition : MonoBehaviour {
	
	/// <summary>
	/// The monsters.
	/// </summary>
	public MonsterDefinition[] Monsters;

	/// <summary>
	/// The current types.
	/// </summary>
	private List<MonsterDefinition.MonsterType> CurrentTypes;

	/// <summary>
	/// The last lenght.
	/// </summary>
	private int lastLenght = int.MinValue;
	
	// Use this for initialization
	void Start () {
		// Every ordered pair is compared, so the first shared spawnCell logs the error and ends
		// the check.
		for (int i = 0; i < Monsters.Length; i++){
			MonsterDefinition mD = Monsters[i];
			for (int j = 0; j < Monsters.Length; j++) {
				if(i != j){
					MonsterDefinition mD2 = Monsters[j];
					if(mD.spawnCell == mD2.spawnCell){
						Debug.LogError("Invalid round definition: "+gameObject.name);
						return;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!Application.isPlaying && Application.isEditor) {
			if (CurrentTypes != null) {
				List<MonsterDefinition.MonsterType> newList = new List<MonsterDefinition.MonsterType>();
				bool changed = false;
				for (int i = 0; i < Monsters.Length; i++) {
					MonsterDefinition mD = Monsters[i];
					newList.Add(mD.monsterType);
					if(i < CurrentTypes.Count){
					if (mD.monsterType != CurrentTypes[i]) {
						mD.initialized = false;
						mD.ApplyDefaults ();
							changed = true;
						}
					}
				}
				if (changed) {
					CurrentTypes = newList;	
				}

			}
			// lastLenght starts at int.MinValue, so the first edit-mode Update always builds the
			// record.
			if (lastLenght != Monsters.Length) {
				CurrentTypes = new List<MonsterDefinition.MonsterType> ();
				lastLenght = Monsters.Length;
				for (int i = 0; i < Monsters.Length; i++) {
					MonsterDefinition mD = Monsters [i];
					if (!mD.initialized) {
						mD.ApplyDefaults ();
					}
					CurrentTypes.Add (mD.monsterType);
				}
				return;
			}
			
		}
	}
}
