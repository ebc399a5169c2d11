/*
 * Builds the Tetris scene: a 10 x 10 grid manager with its effects, an igloo whose two shape
 * layers start transparent, ice cube prefabs, a yeti, and one prefab per piece. Each piece prefab
 * is parsed from its Pieces string into blocks.
 */
using UnityEngine;
using static Kit;

public static class TetrisScene
{
    // Name, rotation (0 none, 1 two rotations, 2 all four), then the blocks' cells around the pivot.
    static readonly string[] Pieces =
    {
        "I 1 -1,0 0,0 1,0 2,0", "O 0 0,0 1,0 0,1 1,1", "T 2 -1,0 0,0 1,0 0,1", "S 1 -1,0 0,0 0,1 1,1",
        "Z 1 -1,1 0,1 0,0 1,0", "J 2 -1,1 -1,0 0,0 1,0", "L 2 -1,0 0,0 1,0 1,1",
    };

    [Scene("tetris")]
    static void Build()
    {
        // The 10 x 10 grid spans world 0..9; pieces come in at (6, 10), the cubes drop at x 12.2.
        MainCamera(7, 8, 5.5f);
        Tetris game = Add<Tetris>("SCRIPT");
        game.popfx = Clip("pop");
        game.gatherfx = Clip("gather");
        game.poofEffectPrefab = CleanedEffect("Poof", 0.5f);
        game.starsFX = CleanedEffect("Stars");
        game.gridWidth = 10;
        game.gridHeight = 10;
        game.itemFallSpeed = 1;
        game.spawnRandom = true;

        game.igloo = Add<Igloo>("Igloo", 15, 1);
        game.igloo.fadeIndex = 0.5f;
        game.igloo.shapeRenders = new SpriteRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            game.igloo.shapeRenders[i] = Sprite(i == 0 ? "Walls" : "Dome", 0, i, game.igloo.transform);
            // Alpha 0, so both shapes start invisible.
            game.igloo.shapeRenders[i].color = new Color(1, 1, 1, 0);
        }
        game.iceCub = Prefab<SpriteRenderer>("IceCube").transform;
        game.FinalCub = Prefab<SpriteRenderer>("FinalCube").transform;
        game.Yieti = Sprite("Yeti", 12.2f, 1).transform;
        Sprite("Lift", 0, 1, game.Yieti).gameObject.SetActive(false);

        Sprite fallen = UnityEngine.Sprite.Create("fallen");
        game.itemPrefabs = new GameObject[Pieces.Length];
        for (int p = 0; p < Pieces.Length; p++)
        {
            // Split on spaces. For example, 'T 2 -1,0 0,0 1,0 0,1' gives rotation code 2, so
            // allowRotation is true and limitRotation false, with four blocks at (-1,0), (0,0),
            // (1,0) and (0,1).
            string[] w = Pieces[p].Split(' ');
            TetrisItem item = Prefab<TetrisItem>(w[0]);
            // Code 0 leaves both flags false; code 1 sets both true.
            item.allowRotation = w[1] != "0";
            item.limitRotation = w[1] == "1";
            item.moveUnit = 1;
            // Every piece shares the one fallen sprite.
            item.fallSprite = fallen;
            for (int b = 2; b < w.Length; b++)
            {
                string[] c = w[b].Split(',');
                Sprite("Block", int.Parse(c[0]), int.Parse(c[1]), item.transform);
            }
            game.itemPrefabs[p] = item.gameObject;
        }
    }
}
