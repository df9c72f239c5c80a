// The start command: StartScene into the game as a user plays it, the host stepping the frames and clicking.
using System;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

// Needs an account and a password. The exit code is 2 for this usage error, 1 when the lobby or
// room scene is not reached in time, and 0 after the report.
if (args.Length < 2)
{
    Console.WriteLine("usage: dotnet run --project example -- ACCOUNT PASSWORD");
    return 2;
}
// Registration comes first, because StartScene and every prefab after it are looked up by name.
Layout.Register();
SceneManager.LoadScene("StartScene");
Layout.StepUntil(() => EngineLoop.sceneName == "StartScene");
var start = Layout.Find<StartSceneManager>("StartSceneManager");
start.playerAccountInputField.text = args[0];
start.playerPasswordInputField.text = args[1];
foreach (string button in new[] { "Register", "Login" })
{
    // The tip is cleared before each click so only text set by that click is printed; Login is
    // clicked even when Register left a tip.
    start.actionTipsText.text = "";
    Layout.Click(button);
    if (start.actionTipsText.text != "")
        Console.WriteLine("tip: " + start.actionTipsText.text);
}
if (!Layout.StepUntil(() => EngineLoop.sceneName == "LobbyScene"))
    return 1;

EngineLoop.Step();
var lobby = Layout.Find<LobbySceneManager>("LobbySceneManager");
Console.WriteLine($"lobby: {PhotonNetwork.LocalPlayer.NickName}, recent score: {lobby.score.text}");
// An account named pilot gets a room named pilot's room.
lobby.inputRoomName.text = args[0] + "'s room";
Layout.Click("CreateRoom");
if (!Layout.StepUntil(() => EngineLoop.sceneName == "RoomScene"))
    return 1;

// One second with the right axis held; each half second the planets' animator states run as the engine's would.
Input.axes["Horizontal"] = 1;
// The planet events run at frames 25 and 50, two rounds in all. The live planets are copied to a
// list before the loop.
for (int frame = 1; frame <= 50; frame++)
{
    EngineLoop.Step();
    if (frame % 25 == 0)
        foreach (PlanetController planet in EngineLoop.Live<PlanetController>().ToList())
            Layout.Play(planet, "UpdatePlanetAttribute", "ProduceResource");
}
PlayerController player = PlayerController.playerPair[PhotonNetwork.LocalPlayer];
Console.WriteLine($"ship: {player.selfCharacterController.name} at {player.selfCharacterController.transform.position}, hp {player.selfCharacterController.hp}");
Console.WriteLine($"metal: {player.metalCount}");
Console.WriteLine($"planets known: {player.planetControllerList.Count}");
foreach (PlanetController planet in player.planetControllerList)
    Console.WriteLine($"  {planet.name} #{planet.planetID} at {planet.transform.position}, owner {planet.controllerNameText.text}, metal left {planet.metalCount}");
return 0;
