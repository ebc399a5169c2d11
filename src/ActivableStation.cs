/*
 * Abstract base for station components; each subclass defines what Activate does.
 */
using UnityEngine;

public abstract class ActivableStation : MonoBehaviour
{
    public abstract void Activate();
}
