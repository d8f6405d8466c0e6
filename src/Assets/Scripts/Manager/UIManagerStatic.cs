/*
 * Runs the game-scene intro. Init hides the BaseScene child's CanvasGroup, takes the BgImage
 * material and registers for "EnterGameScene". That event switches to Anim mode and tweens the
 * material's _ThreshHold from 1.1 to -0.1 over 2 s. It then sends "OnGameStart" and fades the base
 * scene in over 1 s, and the mode switches to Normal only when that fade completes.
 */
using DG.Tweening;
using UnityEngine;

public class UIManagerStatic : MonoBase
{
    /// <summary>
    /// Cached property ID for SetFloat; the tween in FadeInBG targets the same property by its
    /// name.
    /// </summary>
    private static readonly int ThreshHold = Shader.PropertyToID("_ThreshHold");

    private Material bgMat;

    private CanvasGroup baseScene;
    public override void Init()
    {
        base.Init();

        BaseScene bs = transform.GetComponentInChildren<BaseScene>(true);
        baseScene = bs.GetComponent<CanvasGroup>();
        baseScene.alpha = 0f;

        bgMat = transform.Find("BgImage").GetComponent<UnityEngine.UI.Image>().material;
        bs.Init();

        RegisterEvent("EnterGameScene");
    }

    private void ShowBaseScene()
    {
        baseScene.DOFade(1f, 1f)
            .OnComplete(
            () =>
            {
                Singleton<GameManager>.Instance.ChangeGameMode(GameMode.Normal);
            }
            );
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "EnterGameScene":
                FadeInBG();
                break;
        }
    }

    private void FadeInBG()
    {
        Singleton<GameManager>.Instance.ChangeGameMode(GameMode.Anim);
        bgMat.SetFloat(ThreshHold, 1.1f);

        bgMat.DOFloat(-0.1f, "_ThreshHold", 2f)
            .OnComplete(
                () =>
                {
                    SendEvent("OnGameStart", null);
                    ShowBaseScene();
                }
            );
    }
}
