/*
 * Replaces all listeners on its Button with GameLoad. The first click removes the new-game button,
 * plays a sound and spawns an enlarged pickup effect. It then asks the event manager to load and
 * sets a flag, so later clicks do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class loadListener : MonoBehaviour
{
    Button thisButton;
    public int sfxNumber;
    public GameObject newGameButton;
    bool loading = false;
    // Start is called before the first frame update

    private void Start()
    {
        thisButton = GetComponent<Button>();
        thisButton.onClick.RemoveAllListeners();
        thisButton.onClick.AddListener(GameLoad);
    }

    private void GameLoad()
    {
        if (loading != true)
        {
            Destroy(this.newGameButton);
            sfxController.sfxCon.SwitchTrack(sfxNumber, .73f, 0);
            GameObject backpackVFX = Instantiate(gameEventManager.geMan.itemPickUpVFX, transform.position, Quaternion.Euler(Vector3.zero));
            backpackVFX.transform.localScale = new Vector3(50, 50, 50);
            gameEventManager.geMan.Load();
            loading = true;
        }
    }
}
