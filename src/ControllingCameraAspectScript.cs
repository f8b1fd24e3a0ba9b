/*
 * Once at start, fits the camera's viewport rect to the aspectWidth:aspectHeight ratio and centres
 * it, leaving bands either above and below or at the sides.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour {
    public float aspectWidth;
    public float aspectHeight;

    // Use this for initialization
    private void Start() {
        float targetaspect = aspectWidth / aspectHeight;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        // Example: a 16:9 target (1.78) on a 4:3 window (1.33) gives 0.75, so the view keeps full
        // width and 75% of the height, with a y offset of 0.125.
        float scaleheight = windowaspect / targetaspect;
        Camera camera = GetComponent<Camera>();

        if (scaleheight < 1.0f) {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else // add pillarbox
{
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            camera.rect = rect;
        }
    }
}
