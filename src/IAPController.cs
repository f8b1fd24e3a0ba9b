/*
 * Tracks whether ads were removed and hides the removal panel. Awake hides it when adsRemoved is
 * already set, and PurchaseResults sets the flag and hides the panel on success, writing the
 * outcome to the shared status text.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPController : MonoBehaviour
{
    public Button adRemoveButton;

    public bool adsRemoved;

    public GameObject adRemovePanel;

    private void Awake()
    {
        if (adsRemoved)
        {
            adRemovePanel.SetActive(false);
        }
    }

    //hook up unity event to button
    public void AdRemoveOnClick()
    {
        if (!adsRemoved)
        {
        }
    }


    public void PurchaseResults(bool completed)
    {
        if (completed)
        {
            adsRemoved = true;
            adRemovePanel.SetActive(false);
            UIManager.uiMan.statusValue.text = "purchase complete!";
        }
        else
        {
            UIManager.uiMan.statusValue.text = "purchase failed";
        }
        
    }

}
