/*
 * Skill that toggles the player between their usual character and a networked pathfinder ship. The
 * first use, if the player has enough metal, spawns the ship, stores the current camera and
 * character, and hands both over to the ship. The next use destroys the ship and restores the
 * stored pair. A null rawCharacterController is what marks the ship as not deployed.
 */
using UnityEngine;

public class PathfinderShip : SkillTemplate
{
    public Camera rawPlayerCamera;
    public CharacterController rawCharacterController;
    public Vector3 arrivedPosition;
    
    public override void UseSkill()
    {
        // Control is switched off first and switched back on at the end on whichever camera and
        // character are current, so a use without enough metal leaves the original pair enabled.
        selfPlayerController.clientCamera.enabled = false;
        selfPlayerController.selfCharacterController.isControl = false;
        if (rawCharacterController == null)
        {
            if (selfPlayerController.metalCount >= metalCost)
            {
                // For example, 50 metal with a cost of 30 leaves 20.
                selfPlayerController.metalCount -= metalCost;
                GameObject PathfinderShipObject = Photon.Pun.PhotonNetwork.Instantiate("PathfinderShip", selfPlayerController.selfCharacterController.transform.position, Quaternion.identity, 0);
                PathfinderShipController selfPathfinder = PathfinderShipObject.GetComponent<PathfinderShipController>();
                Tool.RpcUploadInfo(selfPathfinder.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayerController.selfPlayer);

                rawPlayerCamera = selfPlayerController.clientCamera;
                selfPlayerController.clientCamera = selfPathfinder.characterCamera;
                rawCharacterController = selfPlayerController.selfCharacterController;
                selfPlayerController.selfCharacterController = selfPathfinder;
            }
        }
        else
        {
            // The current character here is the pathfinder ship set on the earlier use.
            Photon.Pun.PhotonNetwork.Destroy(selfPlayerController.selfCharacterController.gameObject);
            selfPlayerController.clientCamera = rawPlayerCamera;
            rawPlayerCamera = null;
            selfPlayerController.selfCharacterController = rawCharacterController;
            rawCharacterController = null;
        }
        selfPlayerController.clientCamera.enabled = true;
        selfPlayerController.selfCharacterController.isControl = true;
    }
}
