/*
 * Adds DOTween press and click feedback to a UI item. Press and release scale its third child to
 * 0.9 and back to 1 over 0.2 s. A click sets its Image color, then tweens to a second color over
 * 0.5 s, five times.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class EvolutionData
{
    public int level;
    public int levelPath;
}
 
public class EvolutionItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {

    RectTransform rectTransform;

    private void Start ()
    {
        rectTransform = transform.GetChild (2).GetComponent<RectTransform>();
    }

    public void OnPointerDown (PointerEventData data)
    {
        rectTransform.DOScale(0.9f, 0.2f);
    }

    public void OnPointerUp (PointerEventData data)
    {
        rectTransform.DOScale(1f, 0.2f);
    }

    public void OnPointerClick (PointerEventData data)
    {
        Image image = gameObject.GetComponent<Image>();

        image.color = BGColor.HexToColor("EF4E89FF");

        image.DOColor(BGColor.HexToColor("9FE136FF"), 0.5f).SetLoops(5);
    }


}
