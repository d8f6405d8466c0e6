/*
 * Shows or hides the in-battle tutorial panel; showing clears GameData.FirstTimeBattle and blocks
 * clicks until the canvas group finishes fading in.
 */
using UnityEngine;

public class TutorialInBattle : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup;
    public void ShowTutorial(bool isShow)
    {
        if (!isShow)
        {
            Close();
            return;
        }

        gameObject.SetActive(true);
        _canvasGroup.interactable = false;
        GameManager.Instance.GameData.FirstTimeBattle = false;
        _canvasGroup.Fade(0, 1, 1, () =>
        {
            _canvasGroup.interactable = true;
        });
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
