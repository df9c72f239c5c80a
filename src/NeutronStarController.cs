/*
 * Planet variant that starts with a zero-value "Local" power entry and, on coexist, aims its
 * attack direction at the gatekeeper.
 */
using UnityEngine;
using Photon.Pun;

public class NeutronStarController : PlanetController
{
    public override void InitPlanet()
    {
        base.InitPlanet();
        // With only this entry, UpdatePlanetAttribute's majority check picks "Local" as the owner,
        // since 0 is at least half of a total of 0.
        if (photonView.IsMine) 
        {
            ownerPowerNumber.Add("Local", 0);
        }
    }

    public override void CoexistFromPlayer(PlayerController actionPlayerController)
    {
        planetAnimator.SetBool("Is_SignalActive", true);
        // The aim is the direction to the gatekeeper turned by a random angle between -45 and 45
        // degrees.
        Quaternion randomAngle = Quaternion.Euler(0, 0, Random.Range(-45f, 45f));
        attackDirectionObject.transform.right = randomAngle * (GatekeeperController.instance.transform.position - transform.position);
    }
}
