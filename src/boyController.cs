using UnityEngine;

public class boyController : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        lastTransform = transform.localPosition;
    }
    Vector3 lastTransform;
    // Update is called once per frame
    void Update()
    {
        // The sizes of delta pick the axis; the direction comes from the coordinates.
        Vector3 delta = lastTransform - transform.localPosition;
        if(Mathf.Abs(delta.x) == 0 && Mathf.Abs(delta.y) == 0)
        {
            anim.SetBool("isWalking", false);
        }
        else
        {
            anim.SetBool("isWalking", true);
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {

                // Right gives +1 and left -1, on either side of the parent's origin.
                if (transform.localPosition.x > lastTransform.x)
                {
                    anim.SetFloat("input_x", 1);
                }
                else if (transform.localPosition.x < lastTransform.x)
                {
                    anim.SetFloat("input_x", -1);
                }
                anim.SetFloat("input_y", 0);
            }
            else
            {
                if (transform.localPosition.y < lastTransform.y)
                {
                    // Down maps to -1.
                    anim.SetFloat("input_y", -1);
                }
                else if (transform.localPosition.y > lastTransform.y)
                {
                    anim.SetFloat("input_y", 1);
                }
                anim.SetFloat("input_x", 0);
            }
            


            // The last position only updates while moving.
            lastTransform = transform.localPosition;
        }

    }
}
