/*
 * Gives a UI Image hover feedback and click reporting. Entering remembers the image colour and
 * halves its alpha, leaving restores the remembered colour, and a click raises onClick with
 * eventId.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LineImage : CTBaseMonoBehavior, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public class LineImageInteractionEvent : UnityEvent<string> { }
    public LineImageInteractionEvent onClick = new LineImageInteractionEvent();
    private bool isOver = false;

    private Color color;

    Image image;
    public string eventId;

    void Start()
    {
        this.image = GetComponent<Image>();
    }

    void Update()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isOver = true;
        this.color = image.color;

        var newColor = image.color;
        // For example, an alpha of 0.8 becomes 0.4 while the pointer is over the image.
        newColor.a = image.color.a * 0.5f;
        image.color = newColor;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isOver = false;
        this.image.color = this.color;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClick.Invoke(this.eventId);
    }
}
