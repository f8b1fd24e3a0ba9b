using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Flips the shared menuOpen flag on each click of this UI element. It keeps a reference to the
/// UIManager found on a parent object.
/// </summary>
public class buttonRelay : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Static, so every buttonRelay reads and flips the same flag.
    /// </summary>
    public static bool menuOpen;
    public UIManager uiMan;
    void Start()
    {
        uiMan = GetComponentInParent<UIManager>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!menuOpen)
        {
            menuOpen = true;
        }
            
        else
        {
            menuOpen = false;
            
        }
        
        
    }

}
