using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TetrisTests
{
    static Tetris Game => Object.FindObjectOfType<Tetris>();
    /// <summary>
    /// The active piece is the TetrisItem that is still enabled; a locked piece no longer counts.
    /// </summary>
    static TetrisItem Piece => Object.FindObjectsOfType<TetrisItem>().FirstOrDefault(t => t.isEnabled);
    /// <summary>
    /// Block positions in the world, snapped by the game's Round, so they can be compared with grid
    /// indices.
    /// </summary>
    static Vector2[] Cells(TetrisItem p) => p.transform.Cast<Transform>().Select(b => Game.Round(b.position)).ToArray();

    /// <summary>Plays one piece as a player would: picks the drop that clears most rows and leaves the
    /// fewest holes and the lowest stack, turns it, steps it across and holds Down until it locks.</summary>
    static void PlayPiece(Host host)
    {
        TetrisItem p = Piece;
        Tetris g = Game;
        Vector2 pivot = p.transform.position;
        // Local offsets from the pivot, turned below without moving the real piece.
        Vector2[] cells = p.transform.Cast<Transform>().Select(b => (Vector2)b.localPosition).ToArray();
        // Orientations tried: one if the piece can't turn, two if it is limited, which swaps
        // between two turns, and four otherwise.
        int turns = !p.allowRotation ? 1 : p.limitRotation ? 2 : 4;
        var best = (score: double.MinValue, turn: 0, dx: 0);
        // (x, y) becomes (−y, x), a 90° counter-clockwise turn, matching the +90° z that one
        // UpArrow gives.
        for (int turn = 0; turn < turns; turn++, cells = cells.Select(c => new Vector2(-c.y, c.x)).ToArray())
            for (int dx = -9; dx <= 9; dx++)
            {
                // A placement fits when every block is inside the walls and above the floor, on a
                // cell that is empty or held by this piece; rows above gridHeight count as free.
                bool Free(int y) => cells.All(c =>
                {
                    int cx = (int)Math.Round(pivot.x + dx + c.x), cy = (int)Math.Round(y + c.y);
                    return cx >= 0 && cx < g.gridWidth && cy >= 0 && (cy >= g.gridHeight || g.grid[cx, cy] == null || g.grid[cx, cy].parent == p.transform);
                });
                int y0 = (int)Math.Round(pivot.y);
                if (!Free(y0)) continue;
                while (Free(y0 - 1)) y0--;
                // Four spare rows above the top hold the blocks of a piece that lands high.
                bool[,] filled = new bool[g.gridWidth, g.gridHeight + 4];
                for (int x = 0; x < g.gridWidth; x++)
                    for (int y = 0; y < g.gridHeight; y++) filled[x, y] = g.grid[x, y] != null && g.grid[x, y].parent != p.transform;
                foreach (Vector2 c in cells) filled[(int)Math.Round(pivot.x + dx + c.x), (int)Math.Round(y0 + c.y)] = true;
                int rows = Enumerable.Range(0, g.gridHeight).Count(y => Enumerable.Range(0, g.gridWidth).All(x => filled[x, y]));
                int holes = 0, top = 0;
                for (int x = 0; x < g.gridWidth; x++)
                    for (int y = 0; y < g.gridHeight + 4; y++)
                        if (filled[x, y]) top = Math.Max(top, y);
                        else if (Enumerable.Range(y, g.gridHeight + 4 - y).Any(h => filled[x, h])) holes++;
                // Example: 1 row cleared, 2 holes, top at 5 and a mean block height of 3 give 10 −
                // 8 − 5 − 1.5 = −4.5.
                double score = rows * 10 - holes * 4 - top - cells.Average(c => y0 + c.y) * 0.5;
                // Strict > keeps the first of equal scores.
                if (score > best.score) best = (score, turn, dx);
            }
        for (int i = 0; i < best.turn; i++) host.Key("UpArrow");
        // Turns are sent before shifts, the same order the scoring used.
        for (int i = 0; i < Math.Abs(best.dx); i++) host.Key(best.dx > 0 ? "RightArrow" : "LeftArrow");
        host.Hold("DownArrow");
        while (p.isEnabled && host.Result == null) host.Wait(0);
        host.Up("DownArrow");
    }

    [Fact]
    public void ClearedRowsBuildTheIglooToAWin()
    {
        Host host = new Host("tetris", 1);
        // Plays at most 60 pieces, waiting whenever no piece is active.
        for (int piece = 0; piece < 60 && host.Result == null; piece++)
            if (Piece != null) PlayPiece(host);
            else host.Wait(0.1f);
        Assert.Equal(1, host.Result);
        Assert.Contains("END GAME GOOD!", host.Log);
    }

    [Fact]
    public void StackedFullRowsClearTogetherAndTheRowsAboveDrop()
    {
        Host host = new Host("tetris", 2);
        Tetris g = Game;
        // Removes the falling piece so that it can't reach the hand-built rows.
        Object.Destroy(Piece.gameObject);
        // Registers a block in grid at its own position.
        Transform Block(int x, int y) => g.grid[x, y] = Kit.Obj("B" + x + "_" + y, x, y).transform;
        for (int x = 0; x < g.gridWidth; x++) { Block(x, 1); Block(x, 2); }
        Transform cleared = g.grid[5, 2];
        // Block (0,0) sits below both full rows and stays; (4,3) and (9,4) sit above them and must
        // drop two rows.
        Transform[] kept = { Block(0, 0), Block(4, 3), Block(9, 4) };
        g.DeleteRow();
        host.Wait(0.1f);
        Assert.Equal(new[] { new Vector3(0, 0), new Vector3(4, 1), new Vector3(9, 2) }, kept.Select(t => t.position));
        Assert.Equal(kept, new[] { g.grid[0, 0], g.grid[4, 1], g.grid[9, 2] });
        Assert.Equal(3, g.grid.Cast<Transform>().Count(t => t != null));
        Assert.True(cleared == null);
        // One IceCube per cleared row.
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "IceCube(Clone)"));
    }

    /// <summary>Takes the falling piece away; SpawnItem then gives an I.</summary>
    static Tetris NextIsI(Host host)
    {
        Tetris g = Game;
        // With random spawning off and index 0, SpawnItem gives the first item, which the test
        // checks is an I.
        g.spawnRandom = false;
        g.itemIndex = 0;
        Object.Destroy(Piece.gameObject);
        // One frame lets the destroy take effect before the next spawn.
        host.Wait(0);
        return g;
    }

    [Fact]
    public void BlockedMovesAndTurnsAreUndoneAndLimitedPiecesSwapBetweenTwoTurns()
    {
        Host host = new Host("tetris", 3);
        Tetris g = NextIsI(host);
        g.SpawnItem();
        TetrisItem p = Piece;
        Assert.Equal("I(Clone)", p.name);
        host.Wait(3);
        host.Key("UpArrow");
        host.Hold("LeftArrow");
        host.Wait(1.5f);
        host.Up("LeftArrow");
        host.Key("LeftArrow");
        host.Key("UpArrow");
        Assert.Equal(0f, p.transform.position.x);
        Assert.Equal(90f, p.transform.eulerAngles.z);
        Assert.All(Cells(p), c => Assert.Equal(0f, c.x));
        // The grid holds the piece's four blocks in column 0 and nothing else there.
        Assert.Equal(Cells(p).OrderBy(c => c.y), Enumerable.Range(0, g.gridHeight).Where(y => g.grid[0, y] != null).Select(y => new Vector2(0, y)));
        Assert.Equal(4, g.grid.Cast<Transform>().Count(t => t != null));
        // One step off the wall, so the turns are free.
        host.Key("RightArrow");
        List<float> turns = new List<float>();
        for (int i = 0; i < 3; i++)
        {
            host.Key("UpArrow");
            turns.Add(p.transform.eulerAngles.z);
        }
        // A limited piece swaps between 0° and 90° instead of turning on.
        Assert.Equal(new[] { 0f, 90f, 0f }, turns);
        // Flat again, spanning columns 0 to 3.
        Assert.Equal(new[] { 0f, 1, 2, 3 }, Cells(p).Select(c => c.x).OrderBy(x => x));
    }

    [Fact]
    public void EachDownTapMovesThePieceOneRow()
    {
        Host host = new Host("tetris", 3);
        host.Wait(0.1f);
        TetrisItem p = Piece;
        float y = p.transform.position.y;
        host.Key("DownArrow");
        host.Key("S");
        // DownArrow and S each move the piece one row: two rows in all.
        Assert.Equal(y - 2, p.transform.position.y);
        // The inspector, and so show, leaves out the two-dimensional grid.
        Assert.Contains("gridWidth=10", host.Show("SCRIPT", "Tetris"));
    }

    [Fact]
    public void APieceHeldDownOntoAStackAtTheTopLoses()
    {
        Host host = new Host("tetris", 3);
        Tetris g = NextIsI(host);
        for (int x = 5; x < 9; x++) g.grid[x, 9] = Kit.Obj("B" + x, x, 9).transform;
        g.SpawnItem();
        host.Key("DownArrow");
        // A single Down tap that can't move the piece ends the game as a loss.
        Assert.Equal(0, host.Result);
    }

    [Fact]
    public void PiecesLeftToFallPileUpAboveTheTopAndLose()
    {
        Host host = new Host("tetris", 1);
        // Left alone, the pieces have not lost by 40 seconds, but they have by 100.
        host.Wait(40);
        Assert.Null(host.Result);
        host.Wait(60);
        Assert.Equal(0, host.Result);
        Assert.Contains("END GAME BAD", host.Log);
    }
}
