using UnityEngine;
using TMPro;

public class appversion : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Shows the build version from the player settings after a fixed label.
        GetComponent<TextMeshProUGUI>().text = "Sample Studio - v" + Application.version;
    }

    
}
