/*
 * Networked afterimage of a character that parents itself to its player and copies the character's
 * hp. Its owning client removes it for all clients after existTime seconds.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

public class WarpShadowController : CharacterController
{
    public float existTime;
    public float timer;

    protected override void Start()
    {
        // selfPlayer is filled through the SelfPlayer key that WarpDrive sends after spawning the
        // shadow.
        selfPlayerController = PlayerController.playerPair[selfPlayer];
        transform.parent = selfPlayerController.transform;
        hp = selfPlayerController.selfCharacterController.hp;
    }
    protected override void Update()
    {
        if (photonView.IsMine)
        {
            timer += Time.deltaTime;

            if (timer >= existTime)
            {
                PhotonNetwork.Destroy(this.gameObject);
            }
        }
    }

    [PunRPC]
    public override void RpcCharacterChange(Hashtable changedProps)
    {
        if (changedProps.ContainsKey("Hp"))
        {
            hp = (float)changedProps["Hp"];
            // Hp set on the shadow is copied to the real character.
            selfPlayerController.selfCharacterController.hp = hp;
        }
        selfPlayer = changedProps.ContainsKey("SelfPlayer") ? changedProps["SelfPlayer"] : selfPlayer;
        if (changedProps.ContainsKey("SpriteName"))
        {
            // Sprites load from Resources under Image/ by the name that was sent.
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/" + (string)changedProps["SpriteName"]);
        }
    }
}
