using UnityEngine;

/// <summary>
/// Marks a field that the game sets and the inspector only shows.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
