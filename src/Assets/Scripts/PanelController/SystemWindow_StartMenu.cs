/*
 * Start-menu system window: Init caches GameData, hides the window, makes Close hide it again and
 * initializes the save pack at Main/MainBg/SavePack once. InitPanel shows the window and save pack
 * and refreshes the slots on each opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemWindow_StartMenu : MonoBehaviour
{

    SaveLoadPack_System_StartMenu saveLoadPack;
    private GameData gd;

    Button closeButton;

    public void Init()
    {
        gd = Singleton<GameManager>.Instance.GameData;
        this.gameObject.SetActive(false);
        

        closeButton = transform.Find("Close").GetComponent<Button>();
        closeButton.onClick.AddListener(() => 
        {
            this.gameObject.SetActive(false);
        });

        Transform main = transform.Find("Main");
        saveLoadPack = main.Find("MainBg/SavePack").GetComponent<SaveLoadPack_System_StartMenu>();
        saveLoadPack.Init();
    }

    public void InitPanel()
    {
        gameObject.SetActive(true);
        saveLoadPack.gameObject.SetActive(true);
        saveLoadPack.InitPanel();
    }

}
