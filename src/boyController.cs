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
        // Only the sizes of delta are compared; its sign is not used.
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

                // Direction is judged by the absolute coordinate growing, so it flips across the
                // parent's origin: x going from -2 to -3 gives +1.
                if (Mathf.Abs(transform.localPosition.x) > Mathf.Abs(lastTransform.x))
                {
                    anim.SetFloat("input_x", 1);
                }
                else if (Mathf.Abs(transform.localPosition.x) < Mathf.Abs(lastTransform.x))
                {
                    anim.SetFloat("input_x", -1);
                }
                anim.SetFloat("input_y", 0);
            }
            else
            {
                if (Mathf.Abs(transform.localPosition.y) > Mathf.Abs(lastTransform.y))
                {
                    // A growing |y| maps to -1.
                    anim.SetFloat("input_y", -1);
                }
                else if (Mathf.Abs(transform.localPosition.y) < Mathf.Abs(lastTransform.y))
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
