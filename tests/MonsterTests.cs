/*
 * Drives the monster game through a Host, which each test builds for a scene name and seed and
 * then uses to move the pointer, click, set fields by path and wait game time. Volley and
 * ToughTarget are shared helpers: Volley aims, fires and waits, and ToughTarget makes one monster
 * soak up a whole volley so that combo damage can be summed. Results come from the game manager
 * found in the scene, from host.Result (1 after a win, 0 after a loss, null while play goes on)
 * and from host.Log. The edit-mode tests set round definitions and check the defaults filled in
 * before play.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Type = MonsterDefinition.MonsterType;

public class MonsterTests
{
    /// <summary>
    /// Looked up on every access, so it always finds the manager of the current Host's scene.
    /// </summary>
    static MonsterGameManager Game => Object.FindObjectOfType<MonsterGameManager>();

    /// <summary>Aims at the point, fires a volley and waits until it is over and the monsters moved.</summary>
    static void Volley(Host host, float x, float y, float wait = 3.5f)
    {
        host.Point(x, y);
        host.Click();
        // The default of 3.5 seconds covers the shot and the monsters' move; the losing test
        // passes a shorter wait.
        host.Wait(wait);
    }

    [Fact]
    public void VolleysAlongTheMonsterLinesClearEveryRoundAndWin()
    {
        Host host = new Host("monster", 1);
        host.Wait(1);
        // Pairs of x and y, one pair per volley: eight volleys at most.
        float[] aims = { 1, -0.5f, -1.1f, -0.5f, 0.3f, -0.3f, -1.1f, -0.5f, 2.2f, -1.2f, 1.2f, -0.6f, 0.3f, -0.3f, -1.6f, -0.8f };
        // Stops as soon as a result is reported, so aims left over after the win are not fired.
        for (int i = 0; i < aims.Length && host.Result == null; i += 2) Volley(host, aims[i], aims[i + 1]);
        Assert.Equal(1, host.Result);
        Assert.Empty(Game.AllEnemies);
        Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void MissingEveryRoundLetsTheMonstersThroughAndLoses()
    {
        Host host = new Host("monster", 1);
        host.Wait(1);
        int volleys = 0;
        // The && short-circuits, so volleys is not incremented once a result exists: a loss on the
        // fifth pass leaves it at 5, and ten passes are the cap.
        while (host.Result == null && volleys++ < 10)
        {
            // Low to the right: the bullets miss every monster and never reach the laser.
            Volley(host, 8, -3, 1.2f);
            host.Click("DestroyButton");
            host.Wait(1);
        }
        Assert.Equal(0, host.Result);
        // Five missed rounds are enough to empty the wizard's life.
        Assert.Equal(5, volleys);
        Assert.Equal(0, Game.wizard.CurrentLife.currentNumber);
    }

    /// <summary>Gives the monster on cell11 1000 hp, so that it takes a whole volley of the given size.</summary>
    static NormalEnemy ToughTarget(Host host, int bullets)
    {
        // Both maxHP and currentHp are set, so the monster starts full at 1000 hp.
        host.Set("cell11/Normal(Clone)", "NormalEnemy", "maxHP", "1000");
        host.Set("cell11/Normal(Clone)", "NormalEnemy", "currentHp", "1000");
        // One click now fires exactly this many bullets.
        host.Set("Wizard", "Wizard", "maxBulletToShoot", bullets.ToString());
        return host.Find("cell11/Normal(Clone)").GetComponent<NormalEnemy>();
    }

    [Fact]
    public void ComboRaisesTheDamageAndEachThresholdReachedAboveTenHitsGivesItsBonus()
    {
        Host host = new Host("monster", 1);
        host.Wait(1);
        NormalEnemy target = ToughTarget(host, 14);
        host.Set("MonsterGameManager", "MonsterGameManager", "comboMultiplier", "0.1");
        // Thresholds at 11, 12 and 13 hits, so three of the 14 hits each reach one.
        for (int i = 0; i < 3; i++) host.Set("MonsterGameManager", "MonsterGameManager", "bonusArr." + i, (11 + i).ToString());
        Volley(host, -1.5f, 2.65f);
        // Hit c of the volley (combo c, from 0) takes round(10 + 10 * c * 0.1) = 10 + c.
        Assert.Equal(1000 - Enumerable.Range(0, 14).Sum(c => 10 + c), target.currentHp);
        // The combo display counts all 14 hits.
        Assert.Equal(14, host.Find("Combo").GetComponent<EduUtils.Visual.ObjectSequenceNumberDisplay>().currentNumber);
        // Hits 11, 12 and 13 give ONEPROJECTILE, TWOPROJECTILE and LIFE (10 more life); hit 14 finds none left.
        Assert.Equal(3, Game.currentBonus);
        // With the 10 from LIFE, this means the wizard had 30 life before the volley.
        Assert.Equal(40, Game.wizard.CurrentLife.currentNumber);
        Assert.DoesNotContain(host.Log, l => l.StartsWith("Exception"));
        // TakeLife lowers the same counter: 40 − 5 = 35.
        Game.wizard.TakeLife(5);
        Assert.Equal(35, Game.wizard.CurrentLife.currentNumber);
    }

    [Fact]
    public void AThresholdPassedAtTenHitsOrFewerIsGivenAtTheNextHitAboveTen()
    {
        Host host = new Host("monster", 1);
        host.Wait(1);
        ToughTarget(host, 12);
        // Only the first threshold is lowered, to 3, which is passed long before hit 11.
        host.Set("MonsterGameManager", "MonsterGameManager", "bonusArr.0", "3");
        Volley(host, -1.5f, 2.65f);
        // With 12 bullets, exactly one bonus is counted, even though its threshold of 3 was passed
        // at hit 3.
        Assert.Equal((12, 1), (Game.bonusPoint, Game.currentBonus));
    }

    [Fact]
    public void NormalEnemyIsRemovedOnlyWhenItsBarIsEmpty()
    {
        Host host = new Host("monster", 1);
        host.Wait(1);
        NormalEnemy enemy = Game.AllEnemies[0];
        // If the monster has the normal 50 hp, 49.5 damage leaves 0.5, which is 1 percent of the
        // bar, and the enemy stays listed.
        enemy.DoHit(49.5f);
        Assert.Equal(1, enemy.lifeBar.precentage, 3);
        Assert.Contains(enemy, Game.AllEnemies);
        // The 10 damage overshoots what is left, yet the bar stops at 0 and the enemy leaves
        // AllEnemies at once.
        enemy.DoHit(10);
        Assert.Equal(0, enemy.lifeBar.precentage);
        Assert.DoesNotContain(enemy, Game.AllEnemies);
        // Unity destroys objects only at the end of the frame, and its overloaded == null sees the
        // destruction only after this zero wait.
        host.Wait(0);
        Assert.True(enemy == null);
    }

    /// <summary>One letter a call: T thrown, s sign shown, - neither.</summary>
    static string Calls(Host host, bool onSpawn, int count)
    {
        // Casting the enum to int picks the aggressive prefab from the manager's array.
        AgresiveEnemy enemy = Object.Instantiate(Game.EnemiesPrefabs[(int)Type.AGRESIVE]);
        enemy.actionRate = 3;
        enemy.actionOnSpawn = onSpawn;
        // One frame lets Unity run the new enemy's startup before the calls are made by hand.
        host.Wait(0);
        string calls = "";
        for (int i = 0; i < count; i++)
        {
            // Cleared before each call, so a non-null state afterwards shows that this very call
            // started a throw.
            enemy.anim.currentState = null;
            enemy.AgresiveEnemyThrow();
            // A throw outranks the sign: a call that throws reads T even if the sign is still
            // active.
            calls += enemy.anim.currentState != null ? "T" : enemy.DangerSign.gameObject.activeSelf ? "s" : "-";
        }
        return calls;
    }

    [Fact]
    public void AgresiveEnemyShowsItsSignOneCallBeforeEachThrowAndOnSpawnThrowsFirst()
    {
        Host host = new Host("monster", 1);
        int landed = 0;
        // Without actionOnSpawn, every third call throws and the sign comes on one call earlier.
        Assert.Equal("-sT-sT", Calls(host, false, 6));
        // With it, the first call throws and the three-call cycle follows.
        Assert.Equal("T-sT", Calls(host, true, 4));
        // Handlers are attached after the throws, while the spears are still in flight.
        foreach (AgresiveEnemy e in Object.FindObjectsOfType<AgresiveEnemy>()) e.ArrowHitDone += spear => landed++;
        host.Wait(0.3f);
        // Four spears: two from each enemy above.
        Assert.Equal(4, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Spear(Clone)"));
        host.Wait(1);
        Assert.Equal(4, landed);
    }

    [Fact]
    public void AnEliteGetsItsTypeDefaultsWith75PercentMoreHp()
    {
        MonsterDefinition md = new MonsterDefinition { monsterType = Type.AGRESIVE, isElite = true, hp = 1, DoActionOnSpawn = true };
        md.ApplyDefaults();
        // Elite hp is 1.75 times the type's base, so 70 means the aggressive base is 40; the
        // hand-set hp and DoActionOnSpawn are overwritten.
        Assert.Equal((70f, 3, false, true), (md.hp, md.actionRate, md.DoActionOnSpawn, md.initialized));
        md.monsterType = Type.NORMAL;
        md.ApplyDefaults();
        // Elite normal: 50 × 1.75 = 87.5.
        Assert.Equal((87.5f, 0), (md.hp, md.actionRate));
        md.isElite = false;
        md.ApplyDefaults();
        Assert.Equal(50f, md.hp);
    }

    [Fact]
    public void InEditModeOnlyTheRoundsRunAndASetTypeOrNewEntryGetsItsDefaults()
    {
        Host host = new Host("monster", 1, edit: true);
        // Changing the type makes the entry take that type's defaults, checked below.
        host.Set("Round3", "RoundPatternDefinition", "Monsters.0.monsterType", "SHIELDED");
        host.Set("Round3", "RoundPatternDefinition", "Monsters.1.hp", "5");
        host.Wait(0);
        string shown = host.Show("Round3", "RoundPatternDefinition");
        Assert.Contains("Monsters.0.hp=105", shown);
        Assert.Contains("Monsters.0.actionRate=0", shown);
        // A new entry copies the last one, which is initialized: its hand-set hp stays.
        host.Set("Round3", "RoundPatternDefinition", "Monsters.Length", "3");
        host.Wait(0);
        Assert.Contains("Monsters.2.hp=5", host.Show("Round3", "RoundPatternDefinition"));
        // Emptying the array and growing it again leaves no earlier entry to copy, so the new one
        // gets 50 hp.
        host.Set("Round3", "RoundPatternDefinition", "Monsters.Length", "0");
        host.Wait(0);
        host.Set("Round3", "RoundPatternDefinition", "Monsters.Length", "1");
        host.Wait(0);
        Assert.Contains("Monsters.0.hp=50", host.Show("Round3", "RoundPatternDefinition"));
        // No monster spawns in edit mode.
        Assert.Null(Object.FindObjectOfType<NormalEnemy>());
    }

    [Fact]
    public void ARoundWithTwoMonstersOnOneCellLogsItsNameWhenPlayStarts()
    {
        Host host = new Host("monster", 1, edit: true);
        host.Set("Round2", "RoundPatternDefinition", "Monsters.1.spawnCell", "2");
        // Nothing is checked while editing; the invalid round is reported only when play starts.
        Assert.DoesNotContain(host.Log, l => l.Contains("Invalid round"));
        host.Execute("play");
        Assert.Contains("Error: Invalid round definition: Round2", host.Log);
        // Only the bad round is named.
        Assert.DoesNotContain(host.Log, l => l.Contains("Round1") || l.Contains("Round3"));
    }
}
