/*
 * When a pointer enters this on-screen button, writes its input_x and input_y into the player
 * animator's direction parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class dpadDirection : MonoBehaviour, IPointerEnterHandler {
    public float input_x;
    public float input_y;

    public void OnPointerEnter(PointerEventData eventData) {
        playerController.pCon.anim.SetFloat("input_x", input_x);
        playerController.pCon.anim.SetFloat("input_y", input_y);
    }
}
