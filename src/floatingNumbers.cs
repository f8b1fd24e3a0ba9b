using UnityEngine;
using TMPro;

public class floatingNumbers : MonoBehaviour
{
    public float moveSpeed;
    public int damageNumber;
    public TextMeshProUGUI displayNumber;
    public string optionalText;
    // Start is called before the first frame update
    void Start()
    {
        // Jitter of up to 1 unit either way on x keeps numbers that land together from
        // overlapping; the y nudge is one frame of rise.
        transform.position = new Vector3(Random.Range(transform.position.x - 1, transform.position.x + 1), transform.position.y + moveSpeed * Time.deltaTime, transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        // The empty-string prefix turns the int concatenation into a string whether or not
        // optionalText is null.
        displayNumber.text =  string.Empty + optionalText + damageNumber;
        transform.position = new Vector3(transform.position.x, transform.position.y + moveSpeed * Time.deltaTime, transform.position.z);
    }
}
