/*
 * Adds this object to the shared CameraMultiLookAt targets while a Player-tagged collider is
 * inside its trigger, and removes it again on exit.
 */
using UnityEngine;

public class CameraTargeter : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag == "Player") {
            FindObjectOfType<CameraMultiLookAt>().TargetControl(this.gameObject, true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if (collision.tag == "Player") {
            FindObjectOfType<CameraMultiLookAt>().TargetControl(this.gameObject, false);
        }
    }
}
