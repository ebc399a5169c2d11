/*
 * Builds the monster scene. A 5 x 5 grid of enemy cells sits under a trigger strip tagged laser,
 * with the wizard below it along with its life displays, launch shield and aim tracer. The scene
 * also gets bullet and enemy prefabs, bonus pickups, and six rounds naming which monster types
 * spawn in which cells. Every part hangs off one MonsterGameManager, and the wizard points back to
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;
using static Kit;
using Type = MonsterDefinition.MonsterType;

public static class MonsterScene
{
    const int Columns = 5, Rows = 5;

    [Scene("monster")]
    static void Build()
    {
        MainCamera();
        MonsterGameManager game = Add<MonsterGameManager>("MonsterGameManager");
        game.PopFX = Clip("pop");
        game.swishFX = Clip("swish");
        game.puffFX = Clip("puff");
        game.explosionFX = CleanedEffect("Explosion");
        game.bg = Add<ScrolingBg>("Background");
        game.bg.gameObject.AddComponent<MeshRenderer>();

        // Row 0 is the spawn row at the top; monsters step down a row each round.
        game.Grid = Add<MonsterGrid>("Grid");
        game.Grid.rows = new MonsterGridArray[Rows];
        for (int r = 0; r < Rows; r++)
        {
            // Cells run x = -3 + 1.5c (-3 to 3) and y = 3.8 - 1.15r (3.8 down to -0.8). Names join
            // row and column, for example cell24.
            game.Grid.rows[r] = new MonsterGridArray(Columns);
            for (int c = 0; c < Columns; c++)
                game.Grid.rows[r][c] = Add<EnemyCell>("cell" + r + c, -3 + 1.5f * c, 3.8f - 1.15f * r, game.Grid.transform);
        }
        // A 20-wide trigger at y 4.8, above the top row, tagged laser.
        BoxCollider2D laser = Add<BoxCollider2D>("Laser", 0, 4.8f);
        laser.size = new Vector2(20, 0.4f);
        laser.isTrigger = true;
        laser.tag = "laser";

        Wizard wizard = game.wizard = Add<Wizard>("Wizard", 0, -4.2f);
        wizard.manager = game;
        wizard.currentLife = 30;
        wizard.CurrentLife = Number("Life", 3, -7.5f, -4.4f);
        wizard.EffectiveLife = Number("EffectiveLife", 3, -7.5f, -3.7f);
        wizard.vel = 12;
        // One value, 10, goes to both the wizard's shot limit and the manager's starting
        // projectile count.
        wizard.maxBulletToShoot = game.projectileStartCount = 10;
        wizard.shootDecay = 0.1f;
        wizard.Bullets = new List<GameObject>(); // a serialized list is empty, never null
        // The shield is a trigger around the launch point, on Ignore Raycast so the aim line passes it.
        CircleCollider2D shield = Add<CircleCollider2D>("LaunchPoint", 0, 0.9f, wizard.transform);
        shield.radius = 0.6f;
        shield.isTrigger = true;
        shield.gameObject.layer = 2;
        wizard.LaunchPoint = shield.transform;
        ProjectileTracer tracer = wizard.projectile = Add<ProjectileTracer>("Tracer", 0, 0, wizard.transform);
        tracer.wizard = wizard;
        tracer.Origin = wizard.LaunchPoint;
        tracer.circle = Sprite("Circle", 0, 0, tracer.transform).transform;

        // Bullets have gravity scale 0, so gravity does not pull them down.
        Bullet bullet = Prefab<Bullet>("Bullet");
        bullet.gameObject.layer = 8;
        bullet.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        bullet.gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
        bullet.PunchFX = CleanedEffect("Punch", 0.3f);
        wizard.BulletPrefab = bullet.transform;

        game.ProjectileCountSequence = Number("ProjectileCount", 2, -1.2f, -4.5f);
        game.ComboCounterSequence = Number("Combo", 3, 5.5f, 0);
        game.DestroyButton = Clickable("DestroyButton", 7, -4.3f, null, 1.6f, 1).transform;
        game.HitNumber = PrefabOf(Number("HitNumber", 2).gameObject);
        game.BonusSequence = PrefabOf(Seq("Bonus", 0, 0, null, "OneProjectile", "TwoProjectile", "Life").gameObject).GetComponent<ObjectSequence>();
        // Lined up by index with bonusType: 32 with one projectile, 50 with two projectiles, 90
        // with life.
        game.bonusArr = new[] { 32, 50, 90 };
        game.bonusType = new[] { MonsterGameManager.BonusType.ONEPROJECTILE, MonsterGameManager.BonusType.TWOPROJECTILE, MonsterGameManager.BonusType.LIFE };

        Transform spear = Prefab<SpriteRenderer>("Spear").transform;
        // All three enemy prefabs share the one spear prefab.
        game.EnemiesPrefabs = new[] { Enemy("Normal", spear), Enemy("Shielded", spear), Enemy("Agresive", spear) };

        Transform rounds = Obj("Rounds").transform;
        game.Rounds = new[]
        {
            Round(rounds, M(Type.NORMAL, 1), M(Type.NORMAL, 3)),
            Round(rounds, M(Type.SHIELDED, 2), M(Type.NORMAL, 0)),
            Round(rounds, M(Type.AGRESIVE, 4, true), M(Type.NORMAL, 1)),
            Round(rounds, M(Type.SHIELDED, 0), M(Type.AGRESIVE, 2), M(Type.NORMAL, 3)),
            Round(rounds, M(Type.AGRESIVE, 1, true), M(Type.SHIELDED, 3)),
            Round(rounds, M(Type.NORMAL, 0), M(Type.NORMAL, 2), M(Type.NORMAL, 4)),
        };
    }

    /// <summary>
    /// Turns the object into a prefab through Engine.MakePrefab and returns its transform for the
    /// manager's fields.
    /// </summary>
    static Transform PrefabOf(GameObject go)
    {
        Engine.MakePrefab(go);
        return go.transform;
    }

    /// <summary>A monster prefab: a box to be hit, its look (0 armed, 1 plain), life bar, danger sign and spear.</summary>
    static NormalEnemy Enemy(string name, Transform spear)
    {
        NormalEnemy enemy = Prefab<NormalEnemy>(name);
        enemy.gameObject.AddComponent<BoxCollider2D>();
        enemy.anim = enemy.gameObject.AddComponent<Animator>();
        Seq("Look", 0, 0, enemy.transform, "Armed", "Plain");
        enemy.lifeBar = Add<ScalingBar>("LifeBar", 0, -0.6f, enemy.transform);
        enemy.DangerSign = Sprite("DangerSign", 0.5f, 0.5f, enemy.transform).transform;
        enemy.DangerSign.gameObject.SetActive(false);
        enemy.ArrowPrefab = spear;
        enemy.vel = 1;
        return enemy;
    }

    /// <summary>A monster as the inspector leaves it: its type's defaults applied once.</summary>
    static MonsterDefinition M(Type type, int cell, bool elite = false)
    {
        // Type, cell and elite flag are set before ApplyDefaults, so the defaults are applied for
        // that type.
        MonsterDefinition md = new MonsterDefinition { monsterType = type, spawnCell = cell, isElite = elite };
        md.ApplyDefaults();
        return md;
    }

    static RoundPatternDefinition Round(Transform parent, params MonsterDefinition[] monsters)
    {
        // Names count the parent's children, so the six rounds, built in array order, become
        // Round1 to Round6.
        RoundPatternDefinition round = Add<RoundPatternDefinition>("Round" + (parent.childCount + 1), 0, 0, parent);
        round.Monsters = monsters;
        return round;
    }
}
