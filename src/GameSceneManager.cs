/*
 * On Awake, spawns this client's Player, then a Gatekeeper when the local nickname is Gatekeeper
 * and a Mothership otherwise. It hands the character its owner and marks it controlled. A
 * Mothership player also gets a home SolidPlanet at (0,-3), owned and first claimed by them with
 * power 100.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

// 遊戲開始: 生成本地玩家、角色與母星
public class GameSceneManager : MonoBehaviour
{
    private void Awake()
    {
        PlayerController player = PhotonNetwork.Instantiate("Player", Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerController>();
        bool isGatekeeper = PhotonNetwork.LocalPlayer.NickName == "Gatekeeper";
        CharacterController character = PhotonNetwork.Instantiate(isGatekeeper ? "Gatekeeper" : "Mothership", Vector3.zero, Quaternion.identity, 0).GetComponent<CharacterController>();
        // player.selfPlayer is set in PlayerController.Awake, so the Player has to be spawned
        // first.
        Tool.RpcUploadInfo(character.photonView, "RpcCharacterChange", "SelfPlayer", player.selfPlayer);
        character.isControl = true;
        player.selfCharacterController = character;

        if (!isGatekeeper)
        {
            PlanetController homePlanet = PhotonNetwork.Instantiate("SolidPlanet", new Vector3(0, -3, 0), Quaternion.identity, 0).GetComponent<PlanetController>();
            Hashtable planetProps = new Hashtable();
            planetProps["rawPlayer"] = player.selfPlayer;
            planetProps["ownerPlayer"] = player.selfPlayer;
            planetProps["ownerPowerNumber"] = new Dictionary<object, float> { { player.selfPlayer, 100 } };
            homePlanet.photonView.RPC("RpcPlanetPropertiesChange", RpcTarget.All, planetProps);
            player.planetControllerList.Add(homePlanet);
        }
    }
}
