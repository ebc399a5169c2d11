/*
 * Runs the piece selection panel and the excavator toggle that switches RailGridBuilder between
 * building and destroying. Clicking a panel item makes a zero-scale copy in SelectedRail whose
 * frame RailGridBuilder reads, and Update moves it with the pointer; clicking the same item again
 * drops the selection. The excavator button toggles destroy mode through toDestroy, and selecting
 * a piece leaves that mode.
 */
using UnityEngine;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Common;

public class RailsPanel : MonoBehaviour {

    public ObjectSequence RailPrefab;
    public Transform Excavator;
    public Transform ExcavatorButton;
    public ObjectSequence[] Rails;
    public SpriteRenderer sprite;
    public TrainGrid grid;
    public RailGridBuilder railBuilder;
    [ReadOnly]
    public ObjectSequence SelectedRail;
    [ReadOnly]
    public ObjectSequence oldRail;
    public SpriteRenderer overRender;
    /// <summary>
    /// Counts excavator button clicks: 1 turns destroy mode on, the next turns it off, and
    /// Deactivate resets it to 0.
    /// </summary>
    int clicks;
    public bool toDestroy = false;
    public bool canClick = true;

    // Use this for initialization
    void Start() {
        foreach (ObjectSequence obj in Rails) {
            obj.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnRailClickEvent;
        }
        ExcavatorButton.gameObject.AddComponent<MouseEventSystem>().MouseEvent += ActivateRailDestroyOnClick;
    }

    void ActivateRailDestroyOnClick(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            // A held piece is dropped and clicks reset, so this click always enters destroy mode.
            if (SelectedRail != null) {
                clicks = 0;
                Destroy(SelectedRail.gameObject);
                Destroy(overRender.gameObject);
            }
            railBuilder.DoClick();
            clicks++;
            if (clicks == 1) {
                Activate();
            }
            else {
                Deactivate();
            }
        }
    }
    /// <summary>
    /// Passing includeCells as false keeps the cell tints, which a rail selection has just set to
    /// white.
    /// </summary>
    private void Deactivate(bool includeCells = true) {
        clicks = 0;
        ExcavatorButton.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        toDestroy = false;
        Excavator.gameObject.SetActive(false);
        if (includeCells) {
            foreach (TrainCell t in grid) {
                if(!t.underBuilding)
                    t.GetComponent<SpriteRenderer>().color = Color.clear;
            }
        }
    }
    private void Activate() {
        ExcavatorButton.GetComponent<SpriteRenderer>().color = Color.white;
        toDestroy = true;
        Excavator.gameObject.SetActive(true);
        foreach (TrainCell t in grid) {
            if (!t.underBuilding)
                t.GetComponent<SpriteRenderer>().color = Color.white;
        }
    }

    void OnRailClickEvent(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            if (SelectedRail != null)
                Destroy(SelectedRail.gameObject);
            if (overRender != null)
                Destroy(overRender.gameObject);
            if (railBuilder.shapePrice != null)
                Destroy(railBuilder.shapePrice.gameObject);
            railBuilder.DoClick();
            foreach (TrainCell t in grid) {
                if (!t.used) {
                    t.setCurrentChildIndex(0);
                }
                if (!t.underBuilding)
                    t.GetComponent<SpriteRenderer>().color = Color.white;
            }
            ObjectSequence clicked = target;
            // Clicking the item already selected drops the selection and clears the cell tints
            // instead of selecting it again.
            if ((oldRail != null) && oldRail == clicked) {
                oldRail = null;
                Destroy(overRender.gameObject);
                foreach (TrainCell t in grid) {
                    if(!t.underBuilding)
                        t.GetComponent<SpriteRenderer>().color = Color.clear;
                }
                return;
            }
            Deactivate(false);
            overRender = Instantiate(sprite, target.transform.position, Quaternion.identity);
            SelectedRail = Instantiate(RailPrefab, target.transform.position, Quaternion.identity);
            SelectedRail.setCurrentChildIndex(clicked.CurrentChildIndex);
            // The held copy is scaled to zero, so it carries the chosen frame for RailGridBuilder
            // without being seen.
            SelectedRail.transform.localScale = Vector3.zero;
            oldRail = clicked;
        }
    }
    void Update() {
        if (SelectedRail != null) {
            Vector3 pos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition); pos.z = 0;
            SelectedRail.transform.position = pos;
        }
        else {
            // With nothing held, oldRail is cleared so the next click on the same item selects it
            // again.
            oldRail = null;
        }
        Vector3 exCavpos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition); exCavpos.z = 0;
        // In destroy mode the excavator, and any price label parented to it, follows the pointer.
        if (toDestroy)
            Excavator.transform.position = exCavpos;
    }
}
