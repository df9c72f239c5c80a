/*
 * Forwards stay and exit trigger events from this object's collider to its planet. Entry is not
 * forwarded, so defense targets are listed by PlanetController.OnTriggerEnter2D.
 */
using UnityEngine;

public class PlanetWarningRangeController : MonoBehaviour
{
    public PlanetController selfPlanetController;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerStay2D(Collider2D collision)
    {
        selfPlanetController.OnWarningRangeTriggerStay(collision);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        selfPlanetController.OnWarningRangeTriggerExit(collision);
    }
}
