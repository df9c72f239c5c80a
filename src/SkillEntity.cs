/*
 * Once RpcSkillEntityChange supplies its player, the entity follows that player's character each
 * frame. It adds each planet its trigger touches to that player's known planets, once per planet.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

public class SkillEntity : MonoBehaviourPun
{
    public object selfPlayer;

    void Update()
    {
        if (selfPlayer != null)
        {
            transform.position = PlayerController.playerPair[selfPlayer].selfCharacterController.transform.position;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        PlanetController planet = collision.GetComponent<PlanetController>();
        // selfPlayer must be set before any trigger, since a null dictionary key throws.
        if (planet && !PlayerController.playerPair[selfPlayer].planetControllerList.Contains(planet))
        {
            PlayerController.playerPair[selfPlayer].planetControllerList.Add(planet);
        }
    }

    [PunRPC]
    public void RpcSkillEntityChange(Hashtable changedProps)
    {
        selfPlayer = changedProps.ContainsKey("SelfPlayer") ? changedProps["SelfPlayer"] : selfPlayer;
    }
}
