/*
 * Pathfinder ship that moves from the owner's input on the owning client. When a character enters
 * its warning range, the ship hands that character to the player's AI controller as a target.
 */
using UnityEngine;
using Photon.Pun;

public class PathfinderShipController : CharacterController
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        if (!photonView.IsMine)
            return;

        if (isControl)
        {
            ExecuteAction();
        }
    }

    public void ExecuteAction() 
    {
        Vector3 moveTarget = selfPlayerController.inputVector * speed * Time.deltaTime;
        transform.position += moveTarget;
    }

    public override void OnWarningRangeTriggerEnter(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        // Only players with an AI controller react; the target is set and the animator's
        // Is_foundTarget flag is switched on.
        if (collision.GetComponent<CharacterController>() && selfPlayerController.aiController != null)
        {
            selfPlayerController.aiController.targetCharacter = collision.GetComponent<CharacterController>();
            selfPlayerController.playerAnimator.SetBool("Is_foundTarget", true);
            print("發現目標角色");
        }
    }
}
