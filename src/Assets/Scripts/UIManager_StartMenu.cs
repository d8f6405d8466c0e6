/*
 * Drives the start menu. Init finds the buttons, background panel, splash image, system window and
 * black panel. It wires Start to a new game in Main with slot -5, Continue to the load window and
 * Exit to quitting, then disables all three and starts the intro. In Anim mode the intro may show
 * the splash for about 4 s, then sweeps the background material's _ThreshHold from 1.1 to -0.1. It
 * then switches to StartMenu mode and slides the buttons from buttonStartPos.x back to their
 * layout x. Start and Exit become clickable afterwards, and Continue only when saved data exists.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManager_StartMenu : MonoBehaviour
{
    Button startGameButton, LoadButton, quitButton;
    SystemWindow_StartMenu systemWindow;

    Vector2 buttonStartPos;
    Image image, splashImg;

    float xValueCache;

    public bool isSplash = true;

    public void Init()
    {
        startGameButton = transform.Find("StartGame").GetComponent<Button>();
        LoadButton = transform.Find("Continue").GetComponent<Button>();
        quitButton = transform.Find("Exit").GetComponent<Button>();

        image = transform.Find("Panel").GetComponent<Image>();
        splashImg = transform.Find("SplashScreen").GetComponent<Image>();

        systemWindow = transform.Find("SystemPack_StartMenu").GetComponent<SystemWindow_StartMenu>();
        systemWindow.Init();

        transform.Find("BlackPanel").GetComponent<BlackScreenCtrl>().Init();

        // Only this marker's x is used: buttons start there and tween back to the x cached below.
        buttonStartPos = transform.Find("buttonStartPos").localPosition;

        startGameButton.onClick.AddListener(() => 
        {
            Singleton<GameManager>.Instance.isFirstTimeGame = true;
            Singleton<GameManager>.Instance.LoadScene(SceneControl.SceneName.Main, -5);//开始游戏
            Singleton<Sound>.Instance.PlayEffect("点选标签");
        });
        LoadButton.onClick.AddListener(() => 
        {
            systemWindow.InitPanel();
            Singleton<Sound>.Instance.PlayEffect("点选标签");
        });

        quitButton.onClick.AddListener(() => 
        {
            Application.Quit();//退出游戏
        });

        // Buttons stay disabled until the intro ends so no click lands mid-animation.
        quitButton.interactable = startGameButton.interactable = LoadButton.interactable = false;
        // Read before FadeInBG moves the buttons, so it holds their layout position.
        xValueCache = startGameButton.transform.localPosition.x;

        FadeInBG();
    }

    void FadeInBG()
    {
        //goto original position
        startGameButton.transform.localPosition = startGameButton.transform.localPosition.WithV3(x: buttonStartPos.x);
        LoadButton.transform.localPosition = LoadButton.transform.localPosition.WithV3(x: buttonStartPos.x);
        quitButton.transform.localPosition = quitButton.transform.localPosition.WithV3(x: buttonStartPos.x); 


        Singleton<GameManager>.Instance.ChangeGameMode(GameMode.Anim);
        StartCoroutine(AnimCo());
    }

    IEnumerator AnimCo()
    {
        Material bgMat = image.material;
        bgMat.SetFloat("_ThreshHold", 1.1f);

        if(isSplash)
        {
            splashImg.gameObject.SetActive_Check(true);
            splashImg.Fade(0f, 1f, 0.5f);
            // With the splash: 0.5 s fade-in inside a 3 s wait, then a 0.5 s fade-out inside a 1 s
            // wait, so the sweep starts about 4 s in. Music starts when the fade-out completes;
            // without the splash the sweep starts at once.
            yield return new WaitForSeconds(3f);
            splashImg.DOFade(0f, 0.5f)
            .OnComplete(() =>
            {
                splashImg.gameObject.SetActive(false);
                Singleton<Sound>.Instance.PlayBgMusic("开场");
            });
            yield return new WaitForSeconds(1f);
        }

        bgMat.DOFloat(-0.1f, "_ThreshHold", 2f);
        

        // Waits out the 2 s sweep before changing mode and moving buttons.
        yield return new WaitForSeconds(2f);
        Singleton<GameManager>.Instance.ChangeGameMode(GameMode.StartMenu);
        startGameButton.transform.DOLocalMoveX(xValueCache, 1f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        LoadButton.transform.DOLocalMoveX(xValueCache, 1f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.1f);
        quitButton.transform.DOLocalMoveX(xValueCache, 1f).SetEase(Ease.OutBack);

        // The buttons start 0.1 s apart with 1 s slides, so this wait ends as the last slide
        // finishes, about 1.2 s after the first began.
        yield return new WaitForSeconds(1f);
        startGameButton.interactable = quitButton.interactable = true;

        if(Singleton<GameManager>.Instance.IsAnySavedDate())
        {
            LoadButton.interactable = true;
        }

    }

}
