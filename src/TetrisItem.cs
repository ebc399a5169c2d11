/*
 * Controls one falling piece. While isEnabled, each frame reads the keyboard for sideways moves,
 * soft drop and rotation, then applies gravity every fallSpeed seconds. Every move is tried first
 * and undone when CheckIfValidPosition rejects it; otherwise Tetris.UpdateGrid records the new
 * cells. On landing, the piece swaps its blocks to fallSprite, disables itself and lets Tetris
 * clear rows, then either ends the game or spawns the next piece.
 */
using UnityEngine;

public class TetrisItem : MonoBehaviour
{
    public bool allowRotation = true, limitRotation;
    public float moveUnit = 1.08f;
    public float fallSpeed = 1f;
    public float continuousVerticalSpeed = 0.01f;
    /// <summary>
    /// Key repeat timing: after a first immediate move, a held key waits buttonDownWaitMax, then
    /// repeats every continuousHorizontalSpeed or continuousVerticalSpeed seconds.
    /// </summary>
    float continuousHorizontalSpeed = 0.1f;
    float buttonDownWaitMax = 0.2f;
    public bool isEnabled;

    public Sprite fallSprite;

    private Transform thisTransform;
    public float fallTimer;
    private Tetris mainScript;
    private float verticalTimer, horizontalTimer, buttonDownWaitTimer;
    private bool moveImmediateHorizontal, moveImmediateVertical;

    void Awake()
    {
        thisTransform = transform;
        // Needs a scene object named SCRIPT holding a Tetris component; its itemFallSpeed
        // overrides any fallSpeed set on the prefab.
        mainScript = GameObject.Find("SCRIPT").GetComponent<Tetris>();
        fallSpeed = mainScript.itemFallSpeed;
    }

    void Update()
    {
        if (!isEnabled)
            return;
        CheckUserInput();
    }

    public void LeftArrowClicked()
    {
        // Example while holding the key: the first frame moves at once, then buttonDownWaitTimer
        // fills to 0.2s and horizontalTimer to 0.1s. So the first repeat comes about 0.3s after
        // the press, and later ones every 0.1s.
        if (moveImmediateHorizontal)
        {
            if (buttonDownWaitTimer < buttonDownWaitMax)
            {

                buttonDownWaitTimer += Time.deltaTime;
                return;
            }
            if (horizontalTimer < continuousHorizontalSpeed)
            {
                horizontalTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = true;
        }
        horizontalTimer = 0;
        thisTransform.position += new Vector3(-1.0f * moveUnit, 0, 0);
        // A rejected step is reverted by the opposite offset, so the grid is left unchanged.
        if (!CheckIfValidPosition())
        {
            thisTransform.position += new Vector3(moveUnit, 0, 0);
        }
        else
        {
            mainScript.UpdateGrid(thisTransform);
        }
    }
    public void RightArrowClicked()
    {
        if (moveImmediateHorizontal)
        {
            if (buttonDownWaitTimer < buttonDownWaitMax)
            {

                buttonDownWaitTimer += Time.deltaTime;
                return;
            }
            if (horizontalTimer < continuousHorizontalSpeed)
            {
                horizontalTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = true;
        }
        horizontalTimer = 0;
        thisTransform.position += new Vector3(moveUnit, 0, 0);
        if (!CheckIfValidPosition())
        {
            thisTransform.position += new Vector3(-1.0f * moveUnit, 0, 0);
        }
        else
        {
            mainScript.UpdateGrid(thisTransform);
        }
    }

    public void DownArrowClicked()
    {
        if (moveImmediateVertical)
        {
            // buttonDownWaitTimer is shared with the horizontal moves, and only ResetKeyValues
            // clears it.
            if (buttonDownWaitTimer < buttonDownWaitMax)
            {

                buttonDownWaitTimer += Time.deltaTime;
                return;
            }
            if (verticalTimer < continuousVerticalSpeed)
            {
                verticalTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateVertical = true;
        }
        verticalTimer = 0;
        thisTransform.position += new Vector3(0, -1.0f * moveUnit, 0);
        if (!CheckIfValidPosition())
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                SpriteRenderer srenderer = transform.GetChild(i).GetComponent<SpriteRenderer>();
                srenderer.sprite = fallSprite;
            }

            // isEnabled must be false before SpawnItem runs, since SpawnItem returns early while
            // the current piece is enabled.
            isEnabled = false;

            // Rows are cleared only after the piece is moved back onto its last valid cells.
            thisTransform.position += new Vector3(0, moveUnit, 0);
            mainScript.DeleteRow();
            // As in the fall below: a piece that cannot move down while part of it is above the
            // top row ends the game.
            if (mainScript.CheckIsAboveGrid(thisTransform))
            {
                mainScript.GameOver();
                enabled = false;
                return;
            }
            mainScript.SpawnItem();
            // Turning off the component stops Update, so the landed piece takes no more input.
            enabled = false;
        }
        else
        {
            mainScript.UpdateGrid(thisTransform);
        }
    }
    public void UpArrowClicked()
    {
        if (allowRotation)
        {
            // Limited pieces toggle between two orientations: a z angle of 90 or more turns back
            // by -90, and anything less turns by +90. The sound plays before the check, even when
            // the turn is undone.
            if (limitRotation)
            {
                mainScript.sManager.Play(mainScript.gatherFXClip);
                if (transform.rotation.eulerAngles.z >= 90)
                {
                    thisTransform.Rotate(new Vector3(0, 0, -90));
                }
                else
                {
                    thisTransform.Rotate(new Vector3(0, 0, 90));
                }
            }
            else
            {
                mainScript.sManager.Play(mainScript.gatherFXClip);
                thisTransform.Rotate(new Vector3(0, 0, 90));
            }
            if (!CheckIfValidPosition())
            {
                // The undo reads the angle after the turn, so 0 turned to 90 sees 90 and turns
                // back to 0.
                if (limitRotation)
                {
                    if (transform.rotation.eulerAngles.z >= 90)
                    {
                        thisTransform.Rotate(new Vector3(0, 0, -90));
                    }
                    else
                    {
                        thisTransform.Rotate(new Vector3(0, 0, 90));
                    }
                }
                else
                {
                    thisTransform.Rotate(new Vector3(0, 0, -90));
                }
            }
            else
            {
                mainScript.UpdateGrid(thisTransform);
            }
        }
    }
    public void ResetKeyValues()
    {
        horizontalTimer = 0;
        moveImmediateHorizontal = false;
        verticalTimer = 0;
        moveImmediateVertical = false;
        buttonDownWaitTimer = 0;
    }


    private void CheckUserInput()
    {
        // Releasing any control key clears all repeat state, so the next press moves at once.
        if (
        Input.GetKeyUp(KeyCode.RightArrow) ||
        Input.GetKeyUp(KeyCode.D) ||
        Input.GetKeyUp(KeyCode.LeftArrow) ||
        Input.GetKeyUp(KeyCode.A) ||
        Input.GetKeyUp(KeyCode.DownArrow) ||
        Input.GetKeyUp(KeyCode.S) ||
        Input.GetKeyUp(KeyCode.UpArrow) ||
        Input.GetKeyUp(KeyCode.W) ||
        Input.GetKeyUp(KeyCode.Space)
        )
        {
            ResetKeyValues();
        }


        // Only one action runs per frame, in the order right, left, down, rotate; rotation uses
        // GetKeyDown, so a held key turns the piece once.
        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            RightArrowClicked();
        }
        else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            LeftArrowClicked();
        }
        else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            DownArrowClicked();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow) ||
            Input.GetKeyDown(KeyCode.W) ||
            Input.GetKeyDown(KeyCode.Space))
        {
            UpArrowClicked();
        }

        fallTimer += Time.deltaTime;

        // Gravity runs even on frames with input, and the same landing steps as in
        // DownArrowClicked follow when the drop is rejected.
        if (fallTimer >= fallSpeed)
        {
            fallTimer = 0;
            thisTransform.position += new Vector3(0, -1.0f * moveUnit, 0);

            if (!CheckIfValidPosition())
            {

                for (int i = 0; i < transform.childCount; i++)
                {
                    SpriteRenderer srenderer = transform.GetChild(i).GetComponent<SpriteRenderer>();
                    srenderer.sprite = fallSprite;
                }

                isEnabled = false;

                thisTransform.position += new Vector3(0, moveUnit, 0);
                mainScript.DeleteRow();
                if (mainScript.CheckIsAboveGrid(thisTransform))
                {
                    mainScript.GameOver();
                    enabled = false;
                }
                else
                {
                    mainScript.SpawnItem();
                }
                enabled = false;
            }
            else
            {
                mainScript.UpdateGrid(thisTransform);
            }
        }
    }

    private bool CheckIfValidPosition()
    {
        // Each child's rounded cell must be within the side walls and at y 0 or above, and must be
        // empty or owned by this piece; the piece's own stale cells do not block it.
        foreach (Transform child in thisTransform)
        {
            Vector2 pos = mainScript.Round(child.position);
            if (!mainScript.CheckInsidegrid(pos))
            {
                return false;
            }

            Transform t = mainScript.GetTransformAtGridPosition(pos);
            if (t != null && t.parent != thisTransform)
            {
                return false;
            }
        }

        return true;
    }
}
