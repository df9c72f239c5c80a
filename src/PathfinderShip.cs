using UnityEngine;

public class PathfinderShip : SkillTemplate
{
    public Camera rowPlayerCamera;
    public CharacterController rowCharacterController;
    public Vector3 arrivedPosition;
    
    public override void UseSkill()
    {
        selfPlayerController.clientCamera.enabled = false;
        selfPlayerController.selfCharacterController.isControl = false;
        if (rowCharacterController == null)
        {
            if (selfPlayerController.metalCount >= metalCost)
            {
                selfPlayerController.metalCount -= metalCost;
                GameObject PathfinderShipObject = Photon.Pun.PhotonNetwork.Instantiate("PathfinderShip", selfPlayerController.selfCharacterController.transform.position, Quaternion.identity, 0);
                PathfinderShipController selfPathfinder = PathfinderShipObject.GetComponent<PathfinderShipController>();
                Tool.RpcUploadInfo(selfPathfinder.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayerController.selfPlayer);

                rowPlayerCamera = selfPlayerController.clientCamera;
                selfPlayerController.clientCamera = selfPathfinder.characterCamera;
                rowCharacterController = selfPlayerController.selfCharacterController;
                selfPlayerController.selfCharacterController = selfPathfinder;
            }
        }
        else
        {
            Photon.Pun.PhotonNetwork.Destroy(selfPlayerController.selfCharacterController.gameObject);
            selfPlayerController.clientCamera = rowPlayerCamera;
            rowPlayerCamera = null;
            selfPlayerController.selfCharacterController = rowCharacterController;
            rowCharacterController = null;
        }
        selfPlayerController.clientCamera.enabled = true;
        selfPlayerController.selfCharacterController.isControl = true;
    }
}
