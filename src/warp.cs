/*
 * Detects objects tagged Player entering this object's 2D trigger.
 */
using UnityEngine;

public class warp : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
        }
    }
}
