/*
 * Moves the player's mothership from input on the owning client, shows its heading and exhaust,
 * and removes it over the network once its hp is zero or less. Update defers to the base
 * controller, and then only the owning client with control enabled runs ExecuteAction. Both
 * collision and trigger contact check hp and call ShipDeath. MoveSpawnWarpShadow, when run as a
 * coroutine, replaces a networked warp shadow every 0.3 seconds at the position of whichever
 * character the player currently controls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class MothershipController : CharacterController
{
    public GameObject movingDirectionObject;
    public GameObject movingGasObject;
    public WarpShadowController mothershipWarpShadow;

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
        // inputVector is a Vector2 that becomes a Vector3 with z 0, and scaling by Time.deltaTime
        // makes speed a distance per second.
        Vector3 moveTarget = selfPlayerController.inputVector * speed * Time.deltaTime;
        transform.position += moveTarget;

        if (selfPlayerController.inputVector != Vector2.zero)
        {
            movingDirectionObject.transform.right = selfPlayerController.inputVector;

            // Checking activeSelf first avoids calling SetActive every frame when the state has
            // not changed.
            if (!movingGasObject.activeSelf)
            {
                movingGasObject.SetActive(true);
            }
        }
        else
        {
            if (movingGasObject.activeSelf)
            {
                movingGasObject.SetActive(false);
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (!photonView.IsMine)
            return;

        if (hp <= 0)
        {
            ShipDeath();
        }
    }

    public void ShipDeath() 
    {
        PhotonNetwork.Destroy(gameObject);
    }

    IEnumerator MoveSpawnWarpShadow()
    {
        while (true)
        {
            // Only one shadow is kept: the previous one is destroyed before a new one is spawned.
            if (mothershipWarpShadow != null)
            {
                PhotonNetwork.Destroy(mothershipWarpShadow.gameObject);
            }

            GameObject warpShadowObject = PhotonNetwork.Instantiate("WarpShadow", selfPlayerController.selfCharacterController.transform.position, Quaternion.identity, 0);
            mothershipWarpShadow = warpShadowObject.GetComponent<WarpShadowController>();
            // The new shadow receives the owning player and this ship's current sprite name
            // through RPC helper calls.
            Tool.RpcUploadInfo(mothershipWarpShadow.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayer);
            Tool.RpcUploadInfo(mothershipWarpShadow.photonView, "RpcCharacterChange", "SpriteName", GetComponent<SpriteRenderer>().sprite.name);
            yield return new WaitForSeconds(0.3f);
        }
    }

    public override void OnTriggerStay2D(Collider2D collision)
    {
        base.OnTriggerStay2D(collision);
        if (!photonView.IsMine)
            return;

        if (hp <= 0)
        {
            ShipDeath();
        }
    }
}
