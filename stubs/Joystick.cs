// Stand-in for the Joystick pack's on-screen stick: a pointer pressed and dragged within its radius
// around the stick's position gives Horizontal/Vertical in -1..1; releasing it returns both to 0.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler
{
    public float radius = 100f;
    Vector2 input;

    public float Horizontal => input.x;
    public float Vertical => input.y;

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = (eventData.position - (Vector2)transform.position) / radius;
        input = delta.magnitude > 1f ? delta / delta.magnitude : delta;
    }

    public void OnPointerUp(PointerEventData eventData) => input = Vector2.zero;
}
