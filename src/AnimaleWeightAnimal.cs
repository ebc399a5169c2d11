/*
 * Data for one animal: its weight, the side it enters from and its unit flags.
 */
using UnityEngine;

public class AnimaleWeightAnimal : MonoBehaviour
{
    public int weight;
    public bool right;
    public bool g;
    public bool kg;
    public bool t;
}
