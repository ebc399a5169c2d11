/*
 * Moves a trailer that follows a Train, sliding along its local x axis, forward or backward, at
 * the speed it was given. It mirrors the train's pause, play and reverse commands. It removes
 * itself on hitting a wall, on reaching its destination station's Final trigger, or when its train
 * is defeated. The last trailer also marks a station empty as it leaves it.
 */
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.Visual;
using UnityEngine;

public class Trailer : MonoBehaviour
{

    public ParticleSystemCleaner poofFX;
    public bool back;
    public bool move;
    public float moveSpeed;
    float fixedSpeed;
    [ReadOnly]
    public Train mainTrain;
    public bool isLastTrailer;
    /// <summary>
    /// The destination station's pancard colour index, compared on entering a Final trigger.
    /// </summary>
    int destination;
    public void DoStart(Quaternion rot, bool moveBack, float mSpeed, Train train, int dest)
    {

        // This sets the raw quaternion z component, not an angle. For the identity and
        // 180°-about-y rotations a Train passes, it is already 0.
        rot.z = 0;
        transform.rotation = rot;
        destination = dest;
        mainTrain = train;
        back = moveBack;
        move = true;
        moveSpeed = mSpeed;
        // Stored so Play can restore the speed after DoPause zeroes it.
        fixedSpeed = mSpeed;
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += Trailer_TriggerEntered;
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerExited += Trailer_TriggerExited;

        mainTrain.OnDefeat += MainTrain_OnDefeat;
    }
    private void OnDestroy()
    {
        // Unsubscribing stops a destroyed trailer from handling the train's defeat.
        mainTrain.OnDefeat -= MainTrain_OnDefeat;
    }
    private void Trailer_TriggerExited(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.name.Contains("gara"))
        {
            // Only the last trailer leaving clears the station's hasTrain, so the station waits
            // for the whole train.
            if (!isLastTrailer) return;
            Station st = other.GetComponent<Station>();
            st.hasTrain = false;
        }

    }

    private void MainTrain_OnDefeat()
    {
        // A destroyed train compares equal to null. In that case the trailer is removed without
        // the poof effect.
        if (mainTrain == null)
        {
            Destroy(gameObject);
            return;
        }
        Instantiate(poofFX, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    private void Trailer_TriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.name.StartsWith("wall"))
        {
            Destroy(gameObject);
        }
        if (other.name.Contains("Final"))
        {
            // A reversing trailer that reaches a station's Final trigger pauses the whole train.
            if (back)
            {
                mainTrain.StopAll();
                
            }
            Station station = other.transform.parent.GetComponent<Station>();
            // A trailer is removed only at its own destination. At other stations it keeps moving.
            if (station.pancardColorIndex == destination)
            {
                station.canStart = true;
                Destroy(gameObject);
            }
        }
    }

    public void DoPause()
    {
        move = false;
        moveSpeed = 0;
    }

    public void Play()
    {
        back = false;
        moveSpeed = fixedSpeed;
        move = true;
    }

    public void DestroyMe()
    {
        // This check lets a trailer that is already destroyed be asked again without effect.
        if (this != null)
            Destroy(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
        if (!move) return;
        if (back)
        {
            transform.Translate(-Vector3.right * Time.deltaTime * moveSpeed);
        }
        else
        {
            transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);

        }
    }
}
