/*
 * Drives an analog clock. While canMove is set, this object's transform follows the mouse and
 * turns acOra by a twelfth of its movement. While it is clear, the transform snaps to 30-degree
 * steps, and minute and ora are read from the two angles every frame. ResetClock sets the starting
 * pose that both the game and the hour snapping rely on.
 */
using UnityEngine;

public class ClockTimeWallClock : MonoBehaviour {
    public Transform acMinut;
    public Transform acOra;
	public bool canMove;
    private float oldRotation;
    private bool changeHour;
    [ReadOnly]
    public int minute;
    [ReadOnly]
    public int ora;
    void Start () {
        changeHour = true;
        oldRotation = transform.get2DRotation();
    }

	void Update () {
		if(canMove)
        {
            Vector3 dir = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // z is zeroed so LookAt2D aims within the 2D plane.
            dir.z = 0f;

            transform.LookAt2D(dir);
            transform.set2DRotation(Mathf.Round(transform.eulerAngles.z)); //<- in degrees

            // A frame change beyond ±300 degrees is taken as wrapping across 0/360; going from 359
            // to 1 gives -358, which becomes +2.
            float hRotationOnChange = transform.get2DRotation() - oldRotation;
            oldRotation = transform.get2DRotation();

            if (hRotationOnChange > 300)
            {
                hRotationOnChange = hRotationOnChange - 360;
            }
            if (hRotationOnChange < -300)
            {
                hRotationOnChange = hRotationOnChange + 360;
            }
            // The hour hand turns 30/360 of the hand's change, so a full turn moves it 30 degrees,
            // one hour mark.
            acOra.set2DRotation(acOra.get2DRotation() + hRotationOnChange * 30/360);

            

            // Each time the hand enters the 80–100 degree band around the 90-degree reset pose,
            // the hour hand snaps once to the nearest multiple of 30; changeHour re-arms once the
            // hand leaves the band.
            if(transform.get2DRotation() > 80 && transform.get2DRotation() < 100 && changeHour)
            {
                changeHour = false;
                if(acOra.get2DRotation() % 30 != 0)
                {
                    acOra.set2DRotation(30 * Mathf.Round((acOra.get2DRotation() / 30)));
                }
            }
            if(transform.get2DRotation() < 80 || transform.get2DRotation() > 100)
            {
                changeHour = true;
            }
            
        }
        else
        {
            // Each 30-degree step is five minutes.
            transform.set2DRotation(30 * Mathf.Round(transform.get2DRotation() / 30));

            // Converts steps to minutes: 90° gives 3, and |3-15| = 12 sends it to |3-3| = 0, so
            // minute 0. 0° gives |0-3| = 3, so 15; 270° gives |9-15| = 6, so 30; 120° gives |4-15|
            // = 11, so 55.
            if (Mathf.Abs(transform.get2DRotation() / 30 - 15) >= 12)
            {
                minute = (int)Mathf.Round(Mathf.Abs(transform.get2DRotation() / 30 - 3));
            }
            else
            {
                minute = (int)Mathf.Round(Mathf.Abs(transform.get2DRotation() / 30 - 15));
            }
            minute *= 5;

            // On the hour, ora is 12 minus the rounded hour step, so 330° reads 1 and 0° reads 0.
            // Otherwise the step is floored; an hour hand at 320° with 30 minutes gives 11 - 10 =
            // 1.
            if (minute == 0)
            {
                if (Mathf.Round(acOra.get2DRotation() / 30) == 0)
                {
                    ora = 0;
                }
                else
                {
                    ora = (int)(12 - Mathf.Round(acOra.get2DRotation() / 30));
                }
            }
            else
            {
                ora = 11 - Mathf.FloorToInt(acOra.get2DRotation() / 30);
            }
        }
    }
    /// <summary>
    /// Hour hand at 0 and this hand at 90 read as 0:00. oldRotation is synced so the next drag
    /// frame sees no jump and does not turn the hour hand.
    /// </summary>
    public void ResetClock()
    {
        acOra.set2DRotation(0);
        transform.set2DRotation(90);
        oldRotation = transform.get2DRotation();
    }

}
