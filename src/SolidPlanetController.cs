/*
 * Planet variant whose owning client seeds a local garrison and resolves sieges. On init, when no
 * owners are recorded yet, Random.Range(0, 100) returns 0 to 99, and values up to 50 (51 of the
 * 100) give "Local" a power of 50 with 100 defenders; otherwise "Local" gets a power of 0. A
 * player pays 5 metal to add 100 attackers, and each attribute update trades losses between the
 * defenders and every attacker until the defenders reach zero and breakdown mode starts. Changes
 * to the owner tables are broadcast to all clients by RPC.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;

public class SolidPlanetController : PlanetController
{

    public override void InitPlanet()
    {
        base.InitPlanet();

        if (photonView.IsMine)
        {
            if (ownerPowerNumber.Count > 0)
            {
                return;
            }

            if (Random.Range(0, 100) <= 50)
            {
                ownerPowerNumber.Add("Local", 50);
                defendArmy = 100;
            }
            else
            {
                ownerPowerNumber.Add("Local", 0);
            }
        }
    }

    public override void UpdatePlanetAttribute()
    {
        base.UpdatePlanetAttribute();

        if (photonView.IsMine)
        {
            // Attackers are taken from the breakdown-speed keys, and BreakdownFromPlayer fills
            // both tables together.
            foreach (object tempPlayer in ownerBreakdownSpeed.Keys)
            {
                if (ownerLeftArmy[tempPlayer] > 0)
                {
                    // The attacker-to-defender ratio is softened by 0.3: 200 attackers against 100
                    // defenders give 1.3, so the defenders lose 6.5 to 13 and the attackers lose
                    // about 3.8 to 7.7 in this update.
                    float armyComparison = Mathf.Clamp(1 + (ownerLeftArmy[tempPlayer] / defendArmy - 1) * 0.3f, 0, 100);
                    defendArmy = (int)Mathf.Clamp(defendArmy - Random.Range(5f, 10f) * armyComparison, 0, 100000);
                    ownerLeftArmy[tempPlayer] = Mathf.Clamp(ownerLeftArmy[tempPlayer] - Random.Range(5f, 10f) / armyComparison, 0, 100000);
                    if (defendArmy <= 0)
                    {
                        planetAnimator.SetBool("BreakdownMode", true);
                    }
                }
            }
        }
    }

    public override void BreakdownFromPlayer(PlayerController actionPlayerController)
    {
        if (planetAnimator.GetBool("BreakdownMode") == false && actionPlayerController.metalCount >= 5)
        {
            actionPlayerController.metalCount -= 5;
            ownerLeftArmy[actionPlayerController.selfPlayer] = ownerLeftArmy.ContainsKey(actionPlayerController.selfPlayer) ? ownerLeftArmy[actionPlayerController.selfPlayer] + 100 : 100;
            Tool.RpcUploadInfo(photonView, "RpcPlanetPropertiesChange", "ownerLeftArmy", ownerLeftArmy);
            // An existing speed is kept; otherwise the speed starts at 10.
            ownerBreakdownSpeed[actionPlayerController.selfPlayer] = ownerBreakdownSpeed.ContainsKey(actionPlayerController.selfPlayer) ? ownerBreakdownSpeed[actionPlayerController.selfPlayer] : 10;
            Tool.RpcUploadInfo(photonView, "RpcPlanetPropertiesChange", "ownerBreakdownSpeed", ownerBreakdownSpeed);
        }
    }

    public override void CoexistFromPlayer(PlayerController actionPlayerController)
    {
        if (ownerPlayer == actionPlayerController.selfPlayer)
        {
            // The owner toggles coexist mode, but the mode is forced off while breakdown mode is
            // set.
            planetAnimator.SetBool("CoexistMode", planetAnimator.GetBool("BreakdownMode") == false && planetAnimator.GetBool("CoexistMode") == false);
        }
        else
        {
            ownerPowerNumber[actionPlayerController.selfPlayer] = ownerPowerNumber.ContainsKey(actionPlayerController.selfPlayer) ? ownerPowerNumber[actionPlayerController.selfPlayer] + 100 : 100;
            Tool.RpcUploadInfo(photonView, "RpcPlanetPropertiesChange", "ownerPowerNumber", ownerPowerNumber);
        }
    }
}
