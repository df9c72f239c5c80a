/*
 * Passes pointer down, drag and up to the connected skill and ignores them when none is set. A
 * drag sends the mouse position relative to the button, so a mouse at (1600,200) over a button at
 * (1500,150) gives (100,50).
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillInputButton : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public SkillTemplate connectedSkill;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (connectedSkill != null)
            connectedSkill.OnPointerDownSkill();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (connectedSkill != null)
            connectedSkill.OnDragSkill(Input.mousePosition - transform.position);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (connectedSkill != null)
            connectedSkill.OnPointerUpSkill();
    }
}
