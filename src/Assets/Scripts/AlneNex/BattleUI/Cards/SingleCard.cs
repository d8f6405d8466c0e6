/*
 * Base for battle cards: Init records the card type, gives the card its own copy of the Image
 * material and stores the return callback. CloseCard hides the card, optionally with a burn
 * dissolve, and hands it back through that callback. OpenCard resets the dissolve threshold and
 * the text color for reuse.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SingleCard : MonoBehaviour
{
    private readonly static int ThreshHold = Shader.PropertyToID("_ThreshHold");

    public System.Action<SingleCard> BackToQueue;
    public CardType CardType 
    {
        get { return cardType; }    
    }

    private CardType cardType;

    protected Text thisText;

    protected Material thisCardMat;

    private Tween burnTween;

    public virtual void Init(CardType type,  System.Action<SingleCard> BackToQueue)
    {
        cardType = type;
        Image thisImg = GetComponent<Image>();
        // Each card gets its own material copy, so threshold and keyword changes do not affect
        // other cards that share the asset.
        thisCardMat = thisImg.material = Instantiate(thisImg.material);
        this.BackToQueue = BackToQueue;
    }

    public void CloseCard(bool isAnim=false)
    {
        if(isAnim)
        {
            float threshold = 1;
            if(thisText != null)
            {
                thisText.DOFade(0, .5f);
            }
            // Drives _ThreshHold from 1 to 0 over 1.5 seconds; the card is hidden and returned
            // only when the tween completes.
            burnTween = DOTween.To(() => { return threshold; }, x => { threshold = x; }, 0, 1.5f).OnUpdate(() =>
            {
                thisCardMat.SetFloat(ThreshHold, threshold);
   
            }).OnComplete(() => 
            {
                gameObject.SetActive(false);
                BackToQueue(this);
            }).SetEase(Ease.OutQuint);
        }
        else
        {
            gameObject.SetActive(false);
            BackToQueue(this);
        }
        
    }

    public void OpenCard()
    {
        thisCardMat.SetFloat(ThreshHold, 1);
        if(thisText != null)
        {
            thisText.color = Color.black;
        }
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        burnTween.Kill();
    }
}
