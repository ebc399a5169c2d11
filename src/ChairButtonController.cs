/*
 * Holds a number display and chair/button flags, and scales its object to 1.5 while hovered, back
 * to 1 otherwise.
 */
using UnityEngine;
using EduUtils.Visual;

public class ChairButtonController : MonoBehaviour {

    public ObjectSequence number;
    public bool chair = false;
    public bool button = false;

    public void Hover(bool active) {
        if (active) gameObject.transform.localScale = Vector3.one * 1.5f;
        else gameObject.transform.localScale = Vector3.one * 1;
    }
}
