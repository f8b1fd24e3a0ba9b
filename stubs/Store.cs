// Stand-in for the app store's purchase button (an in-app purchase service): no store is reached
// and nothing is charged, so every purchase answers unpaid.
using UnityEngine;
using UnityEngine.Events;

public class StoreButton : MonoBehaviour
{
    public string productId;
    public UnityEvent onPurchaseFailed = new UnityEvent();

    public void Purchase()
    {
        Debug.Log("Store: purchase of " + productId + " not paid.");
        onPurchaseFailed.Invoke();
    }
}
