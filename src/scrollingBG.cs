using UnityEngine;

public class scrollingBG : MonoBehaviour
{
    public GameObject scrollingOBJ;
    Vector3 startPoint;
    public bool manualNumbers;

    /// <summary>
    /// Loops a background toward scrollTarget and snaps it back to where it started when it gets
    /// there.
    /// </summary>
    public bool isScrolling = true;
    public float speed = 3;
    public Vector3 scrollTarget = new Vector3(0, -51, 0);

    // Start is called before the first frame update
    void Start()
    {
        //Grab the starting point of the scrolling object
        startPoint = scrollingOBJ.transform.position;

        //This method allows the user to add a custom offset via the scrollTarget variable in the vector form.
        //If they don't want a custom offset, it will default to the size of the background to scroll it perfectly.
        if (!manualNumbers)
        {
            //Find the offset of when it should come back to its starting position
            //Divide it by two so it only causes it to move halfway down so the reset isn't obvious 
            scrollTarget = scrollTarget / 2;
            //Add the BG's current position to it so that it moves based on the original height
            scrollTarget += scrollingOBJ.transform.position;
        }
    }

    //Update is called once per frame
    void Update()
    {
        if (!gameEventManager.geMan.pauseToggle && isScrolling)
        {
            //Scroll the background based on the speed value
            scrollingOBJ.transform.position = Vector3.MoveTowards(scrollingOBJ.transform.position, scrollTarget, Time.deltaTime * speed);

            //Reload the background if it has reached the scroll target
            if (scrollingOBJ.transform.position == scrollTarget)
            {
                scrollingOBJ.transform.position = startPoint;
            }
        }
    }
}
