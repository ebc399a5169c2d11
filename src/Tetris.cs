/*
 * Keeps the board for a falling-block game as a grid of cell transforms indexed by rounded world
 * position. The active TetrisItem calls UpdateGrid after each valid move, and calls DeleteRow,
 * CheckIsAboveGrid and SpawnItem when it lands. Each cleared row spawns an ice cube whose
 * animation ends in igloo.ShowShape. The igloo's GameDone event ends the game as a win, while a
 * piece landing above the top row ends it as a loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Sound;

public class Tetris : CusomGameScript
{
    public AudioClip popfx;
    public AudioClip gatherfx;

    public ParticleSystemCleaner poofEffectPrefab;
    public ParticleSystemCleaner starsFX;

    public int gridHeight = 20;
    public int gridWidth = 10;

    public Igloo igloo;
    public GameObject[] itemPrefabs;

    public float itemFallSpeed = 2.0f;

    public Transform iceCub, FinalCub, Yieti;

    [HideInInspector]
    public SoundManager sManager;
    SoundClip popFXClip;
    [HideInInspector]
    public SoundClip gatherFXClip;

    /// <summary>
    /// Indexed [x, y] with y 0 at the bottom; a cell holds the child transform of the block
    /// occupying it, or null.
    /// </summary>
    public Transform[,] grid;

    public bool canClick = false;

    GameObject currentItem, nextItem;

    TetrisItem item;

    public bool gameDone;

    public bool spawnRandom;
    public int itemIndex;

    public TetrisItem currentItemController;

    void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        popFXClip = sManager.addSound(popfx, "SFX");
        gatherFXClip = sManager.addSound(gatherfx, "SFX");

        grid = new Transform[gridWidth, gridHeight];
        igloo.GameDone += Igloo_GameDone;

        SpawnItem();
    }

    private void Igloo_GameDone()
    {
        // Destroys the live piece and sets gameDone so SpawnItem stops producing new ones.
        if (nextItem != null)
            Destroy(nextItem.gameObject);
        gameDone = true;
        Debug.Log("END GAME GOOD!");
        DOTween.KillAll();
        die(1);
    }

    public void SpawnItem()
    {
        if (gameDone)
            return;
    
        // No new piece is spawned while the current one is still enabled; TetrisItem clears
        // isEnabled before it calls this.
        if(item != null && item.isEnabled)
            return;

        int itemIndex = -1;

        if (spawnRandom)
        {
            itemIndex = Random.Range(0, itemPrefabs.Length);
        }
        else
        {
            itemIndex = this.itemIndex;
        }

        nextItem = Instantiate(itemPrefabs[itemIndex], new Vector3(6.0f, 10.0f, 0), Quaternion.identity);
        TetrisItem ti = nextItem.GetComponent<TetrisItem>();
        ti.isEnabled = true;
        item = ti;
        canClick = true;
    }

    public bool CheckIsAboveGrid(Transform tetrisItemTransform)
    {
        for (int i = 0; i < gridWidth; i++)
        {
            foreach (Transform child in tetrisItemTransform)
            {
                if (Round(child.position).y > (gridHeight - 1))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void GameOver()
    {
        Debug.Log("END GAME BAD");
        die(0);
    }

    public void UpdateGrid(Transform tetrisItemTransform)
    {
        // First clears every cell owned by this piece so its old positions do not linger, then
        // writes the current child positions; children above the top row are not stored.
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {


                if (grid[x, y] != null)
                {


                    if (grid[x, y].parent == tetrisItemTransform)
                    {

                        grid[x, y] = null;
                    }
                }
            }
        }

        foreach (Transform child in tetrisItemTransform)
        {
            Vector2 pos = Round(child.position);

            if (pos.y < gridHeight)
            {

                grid[(int)pos.x, (int)pos.y] = child;
            }
        }
    }

    /// <summary>
    /// Expects row y to be full, as checked by IsFullRowAt; each block is replaced by a poof effect
    /// and its cell is cleared before the ice cube animation starts.
    /// </summary>
    public void DeletePieceAt(int y)
    {

        for (int x = 0; x < gridWidth; x++)
        {
            Instantiate(poofEffectPrefab, grid[x, y].position, Quaternion.identity);
            Destroy(grid[x, y].gameObject);
            grid[x, y] = null;
        }
        var cub = Instantiate(iceCub, new Vector3(12.2f, 11, 0), Quaternion.identity);
        cub.DOMoveY(3, 0.5f).SetEase(Ease.Linear).OnComplete(()=> { StartCoroutine(YetiAnim(cub)); });
    }
    /// <summary>
    /// Shows the first child of Yieti for 1.5s, then swaps the cube for a FinalCub and moves it
    /// toward the igloo's current shape while fading it; when the fade ends, the igloo takes its
    /// next fade step.
    /// </summary>
    IEnumerator YetiAnim(Transform cub)
    {
        Yieti.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        Yieti.transform.GetChild(0).gameObject.SetActive(false);
        var fCub = Instantiate(FinalCub, cub.position, Quaternion.identity);
        Destroy(cub.gameObject);
        yield return new WaitForSeconds(0.2f);
        fCub.transform.DOMove(igloo.shapeRenders[igloo.shapeIndex].transform.position, 0.5f).SetEase(Ease.Linear);
        fCub.GetComponent<SpriteRenderer>().DOFade(0, 0.4f).OnComplete(() =>
        {
            Destroy(fCub.gameObject);
            igloo.ShowShape();
            Instantiate(starsFX, igloo.shapeRenders[igloo.shapeIndex].transform.position, Quaternion.identity);
        });
    }

    /// <summary>
    /// Moves each occupied cell of row y into row y - 1 and shifts its transform down one world
    /// unit; row y - 1 is expected to be empty.
    /// </summary>
    public void MoveRowDown(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, y] != null)
            {
                grid[x, y - 1] = grid[x, y];
                grid[x, y] = null;
                grid[x, y - 1].position += new Vector3(0, -1, 0);
            }
        }
    }

    public void MoveAllRowsDown(int y)
    {
        // Ascending order lets each row drop into the row just emptied below it.
        for (int i = y; i < gridHeight; i++)
        {
            MoveRowDown(i);
        }
    }

    public void DeleteRow()
    {
        bool pop = false;
        for (int y = 0; y < gridHeight; y++)
        {

            if (IsFullRowAt(y))
            {
                if (!pop)
                {
                    pop = true;
                }
                DeletePieceAt(y);
                MoveAllRowsDown(y + 1);
                // Rows above have shifted into y, so y is tested again. Example: rows 3 and 4 are
                // full, row 3 is cleared, row 4 moves to 3, and the next pass finds row 3 full
                // again.
                y--;
            }
        }
        if (pop)
        {
            sManager.Play(popFXClip);
        }
    }
    public bool IsFullRowAt(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, y] == null)
            {
                return false;
            }
        }
        return true;
    }
    public Transform GetTransformAtGridPosition(Vector2 pos)
    {
        // Positions above the top row have no cell and read as empty, so a piece can move or
        // rotate there.
        if (pos.y > gridHeight - 1)
        {
            return null;
        }
        return grid[(int)pos.x, (int)pos.y];
    }
    public bool CheckInsidegrid(Vector2 pos)
    {
        // There is no upper bound on y, so positions above the grid count as inside.
        return ((int)pos.x >= 0 && (int)pos.x < gridWidth && (int)pos.y >= 0);
    }

    public Vector2 Round(Vector2 pos)
    {
        return new Vector2(Mathf.Round(pos.x), Mathf.Round(pos.y));
    }
}
