/*
 * Fills one planet entry in the management panel with its icon and name. For the local player's
 * own planets it also adds copies of the planet's buildings. A background color shows the planet's
 * status.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using TMPro;

public class PlanetManagementUnitController : MonoBehaviour
{
    public PlayerController selfPlayerController;
    public PlanetController selfPlanetController;
    public Image planetIcon;
    public Image planetIconbackground;
    public GameObject buildingFrame;
    public TextMeshProUGUI planetNameText;

    void Start()
    {
        planetIcon.sprite = selfPlanetController.GetComponent<SpriteRenderer>().sprite;
        // A rawPlayer that matches the player gives the home-planet label 母星, which ignores the
        // ID; other planets show e.g. 行星3號 for ID 3.
        planetNameText.text = string.Format(selfPlanetController.rawPlayer == selfPlayerController.selfPlayer ? "母星" : "行星{0}號", selfPlanetController.planetID);
        if (selfPlanetController.ownerPlayer == selfPlayerController.selfPlayer)
        {
            for (int i = 0; i < selfPlanetController.planetBuildingList.Count; i++)
            {
                // Each copy is bound to this planet, which also stops a pointer press on it from
                // re-adding it, and is placed 200 units further right per index.
                PlanetBuildingTemplate newPlanetBuilding = Instantiate(selfPlanetController.planetBuildingList[i], buildingFrame.transform);
                newPlanetBuilding.selfPlanetController = selfPlanetController;
                newPlanetBuilding.transform.localPosition += new Vector3(i * 200, 0, 0);
            }
            planetIconbackground.color = Color.green;
        }
        else if ("Local".Equals(selfPlanetController.ownerPlayer) && selfPlanetController.defendArmy <= 0)
        {
            // Blue marks a planet owned by "Local" with no defending army; any other case is red.
            planetIconbackground.color = Color.blue;
        }
        else
        {
            planetIconbackground.color = Color.red;
        }
    }
}
