/*
 * A serializable description of one monster spawn. The static constructor builds a per-type
 * defaults table once for the three monster types. ApplyDefaults copies hp, actionRate,
 * DoActionOnSpawn and the elite modifier from that table, marks the definition initialized, and
 * raises hp for elites.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
[System.Serializable]
public class MonsterDefinition
{
    public enum MonsterType {NORMAL, SHIELDED, AGRESIVE}
    public MonsterType monsterType;
    
    public int spawnCell;

    public bool isElite;
    public bool hasShield;

    public float hp;
    public int actionRate;

    public bool DoActionOnSpawn;

    /// <summary>
    /// Set only from the defaults table; it is the fraction of hp added for elites.
    /// </summary>
    private float eliteModifier;

    #region default setup
    static Dictionary<MonsterType, MonsterDefinition> Defaults;

    [ReadOnly]
    public bool initialized;

    static MonsterDefinition()
    {
        Defaults = new Dictionary<MonsterType, MonsterDefinition>();

        // NORMAL and SHIELDED defaults leave actionRate at 0 and DoActionOnSpawn false, so
        // applying them overwrites any inspector values with these.
        MonsterDefinition normalMonster = new MonsterDefinition();
        normalMonster.hp = 50;
        normalMonster.eliteModifier = 0.75f;

        Defaults.Add(MonsterType.NORMAL, normalMonster);

        MonsterDefinition shieldMonster = new MonsterDefinition();
        shieldMonster.hp = 60;
        shieldMonster.eliteModifier = 0.75f;

        Defaults.Add(MonsterType.SHIELDED, shieldMonster);


        MonsterDefinition agesiveMonster = new MonsterDefinition();
        agesiveMonster.hp = 40;
        agesiveMonster.eliteModifier = 0.75f;
        agesiveMonster.actionRate = 3;
        agesiveMonster.DoActionOnSpawn = false;

        Defaults.Add(MonsterType.AGRESIVE, agesiveMonster);
    }
   
    public void ApplyDefaults()
    {
        hp = Defaults[monsterType].hp;
        actionRate = Defaults[monsterType].actionRate;
        DoActionOnSpawn = Defaults[monsterType].DoActionOnSpawn;
        eliteModifier = Defaults[monsterType].eliteModifier;
        
        initialized = true;

        if (isElite)
        {
            // Example: an elite NORMAL gets 50 + 50 * 0.75 = 87.5 hp; hasShield and spawnCell are
            // left as set.
            hp = hp + (hp * eliteModifier);
        }
    }
    #endregion

}
