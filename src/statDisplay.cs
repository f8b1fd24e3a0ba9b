using UnityEngine;
using TMPro;

/// <summary>
/// Shows kill, destroyed, death and coin counts, refreshed from the global trackers every frame.
/// </summary>
public class statDisplay : MonoBehaviour
{
    //text name bundles to store variables
    public TextMeshProUGUI killCount;
    public TextMeshProUGUI destCount;
    public TextMeshProUGUI deathCount;
    public TextMeshProUGUI moneyCount;
    // Start is called before the first frame update
    void Start()
    {
     //initial value at 0
     killCount.text = "0";
     destCount.text = "0";
     deathCount.text = "0";
     moneyCount.text = "0";
}

// Update is called once per frame
void Update()
    {
     //simple calls to the statTracker script to pull global values
     killCount.text = "" + statTracker.st.killCount;
     destCount.text = "" + statTracker.st.objDestroyed;
     deathCount.text = "" + statTracker.st.deathCount;
     moneyCount.text = "" + playerInfo.pi.player.coins;
}
}
