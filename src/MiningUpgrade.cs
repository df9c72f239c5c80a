/*
 * Building whose placement raises the target planet's mining speed by its level.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MiningUpgrade : PlanetBuildingTemplate
{
    void Start()
    {
    }

    void Update()
    {
    }

    public override void OnPointerDownBuilding()
    {
        selfPlayerController.targetPlanet.miningSpeed += level;
    }
}
