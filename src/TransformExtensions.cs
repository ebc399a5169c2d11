using UnityEngine;

/// <summary>
/// Rotation helpers for sprites that turn in the screen plane.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// The z angle in 0..360, to the thousandth of a degree so that whole angles read back whole.
    /// </summary>
    public static float get2DRotation(this Transform transform)
    {
        float angle = Mathf.Round(transform.eulerAngles.z * 1000f) / 1000f;
        return angle >= 360f ? angle - 360f : angle;
    }

    public static void set2DRotation(this Transform transform, float angle)
    {
        Vector3 euler = transform.eulerAngles;
        euler.z = angle;
        transform.eulerAngles = euler;
    }

    /// <summary>
    /// Turns the local x axis toward the point.
    /// </summary>
    public static void LookAt2D(this Transform transform, Vector3 point)
    {
        Vector3 dir = point - transform.position;
        transform.set2DRotation(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
    }
}
