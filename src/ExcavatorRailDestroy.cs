using UnityEngine;

/// <summary>
/// The excavator shown where track or an obstacle is cleared: it plays its dig, then removes
/// itself.
/// </summary>
public class ExcavatorRailDestroy : MonoBehaviour
{
    public Animator anim;
    public float digTime = 1f;

    public void DoAnim()
    {
        if (anim != null)
        {
            anim.Play("dig");
        }
        Destroy(gameObject, digTime);
    }
}
