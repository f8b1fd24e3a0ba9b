/*
 * Holds a target object and switch sprites set in the Inspector; entering its trigger has no
 * effect.
 */
using UnityEngine;

public class brokenSwitch : MonoBehaviour
{
    public GameObject triggeredObject;
    public Sprite[] switchState;

    private void OnTriggerEnter2D(Collider2D other)
    {
    }
}
