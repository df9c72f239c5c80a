/*
 * Base class for planet buildings shown as clickable UI elements. A pointer press on an unbound
 * instance adds it to the player's target planet and then runs the subclass hook
 * OnPointerDownBuilding. The drag, enter, exit and up handlers are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlanetBuildingTemplate : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public PlayerController selfPlayerController;
    public PlanetController selfPlanetController;
    public int level;

    public void OnDrag(PointerEventData eventData)
    {

    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Copies placed on a planet have selfPlanetController set, so only unbound instances can
        // be added; Contains stops the same instance from being added twice.
        if (selfPlanetController == null)
        {
            if (!selfPlayerController.targetPlanet.planetBuildingList.Contains(this))
            {
                selfPlayerController.targetPlanet.planetBuildingList.Add(this);
                print("添加行星建築");
                OnPointerDownBuilding();
            }
        }
    }

    public virtual void OnPointerDownBuilding()
    {

    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }
    void Start()
    {

    }

    void Update()
    {

    }
}
