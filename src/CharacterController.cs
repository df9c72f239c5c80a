/*
 * Base for ship characters. Start looks up the owning PlayerController in playerPair by
 * selfPlayer, and the warning range adds newly seen planets to that player's list. A character
 * whose view is local is hit by another player's bullet: it sends its lowered hp through
 * RpcCharacterChange and destroys the bullet.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

public class CharacterController : MonoBehaviourPun
{
    public object selfPlayer;
    public PlayerController selfPlayerController;
    public float hp;
    public float speed;
    public bool isControl;
    public Camera characterCamera;
    public GameObject attackDirectionObject;
    public GameObject attackArrowObject;

    protected virtual void Start()
    {
        // selfPlayer must already be a key of playerPair, or the lookup throws.
        selfPlayerController = PlayerController.playerPair[selfPlayer];
    }

    protected virtual void Update()
    {

    }

    public virtual void OnTriggerStay2D(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        BulletController bullet = collision.GetComponent<BulletController>();
        if (bullet && bullet.selfPlayer != selfPlayer)
        {
            // For example, hp 100 hit by damage 10 sends 90, a float, which RpcCharacterChange
            // unboxes with (float).
            Tool.RpcUploadInfo(photonView, "RpcCharacterChange", "Hp", hp - bullet.damage);
            PhotonNetwork.Destroy(bullet.gameObject);
        }
    }

    public virtual void OnWarningRangeTriggerEnter(Collider2D collision)
    {
        PlanetController planet = collision.GetComponent<PlanetController>();
        if (planet && !selfPlayerController.planetControllerList.Contains(planet))
        {
            selfPlayerController.planetControllerList.Add(planet);
        }
    }

    [PunRPC]
    public virtual void RpcCharacterChange(Hashtable changedProps)
    {
        hp = changedProps.ContainsKey("Hp") ? (float)changedProps["Hp"] : hp;
        selfPlayer = changedProps.ContainsKey("SelfPlayer") ? changedProps["SelfPlayer"] : selfPlayer;
    }
}
