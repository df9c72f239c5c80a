/*
 * Covers joining the test room, creating and listing rooms from the lobby, spawning into the game,
 * and moving and destroying the mothership. Each test enters the game through the inherited
 * EnterGame or EnterLobby helpers, advances frames with EngineLoop.Step or Layout.StepUntil, and
 * then checks PhotonNetwork state and the live scene objects. The tests share static state such as
 * PhotonNetwork.cloudRooms and Input.axes, which they set directly to stand in for other players
 * and the keyboard.
 */
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoomTests : Host
{
    [Fact]
    public void JoiningTheTestRoomAsMothershipOrGatekeeperReachesRoomScene()
    {
        // The join command string picks the role, and Single() fails unless joining left exactly
        // one cloud room.
        Assert.IsType<MothershipController>(EnterGame("JoinTestAsMothership").selfCharacterController);
        Assert.Equal("Test", PhotonNetwork.cloudRooms.Single().Name);

        Layout.Reset();
        // The second join runs in the same test, after Layout.Reset.
        PlayerController gatekeeper = EnterGame("JoinTestAsGatekeeper");
        Assert.Equal("Gatekeeper", PhotonNetwork.LocalPlayer.NickName);
        Assert.Same(GatekeeperController.instance, gatekeeper.selfCharacterController);
        // Unlike the mothership, whose home planet test below finds exactly one planet, the
        // gatekeeper owns none.
        Assert.Empty(gatekeeper.planetControllerList);
    }

    [Fact]
    public void CreatingARoomFromTheLobbyReachesRoomScene()
    {
        // The name typed here becomes the created room's name.
        EnterLobby().inputRoomName.text = "Room A";
        Layout.Click("CreateRoom");
        // StepUntil reports whether the condition came true while stepping, so this fails if the
        // scene never switches.
        Assert.True(Layout.StepUntil(() => EngineLoop.sceneName == "RoomScene"));
        Assert.Equal("Room A", PhotonNetwork.cloudRooms.Single().Name);
    }

    [Fact]
    public void TheRoomListShowsRoomsWithPlayersAndAClickJoinsOne()
    {
        // Player counts 2, 0 and 1; the zero-player room tests the filter.
        PhotonNetwork.cloudRooms.AddRange(new[] { new RoomInfo("Full", 2), new RoomInfo("Empty", 0), new RoomInfo("Other", 1) });
        EnterLobby();
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("room");
        // "Empty" has no players, so it gets no button; the rest keep list order and are named
        // after their rooms.
        Assert.Equal(new[] { "Full", "Other" }, buttons.Select(b => b.name));
        Assert.Equal("Other", buttons[1].transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);

        // Another player opens a room: the lobby hears of that room alone and keeps the others.
        var opened = new RoomInfo("New", 1);
        PhotonNetwork.cloudRooms.Add(opened);
        PhotonNetwork.AnnounceCloudRoom(opened);
        EngineLoop.Step();
        buttons = GameObject.FindGameObjectsWithTag("room");
        // "New" is appended after the existing buttons rather than rebuilding them in another
        // order.
        Assert.Equal(new[] { "Full", "Other", "New" }, buttons.Select(b => b.name));

        // buttons[1] is "Other", which had one player.
        buttons[1].GetComponent<Button>().onClick.Invoke();
        Assert.True(Layout.StepUntil(() => EngineLoop.sceneName == "RoomScene"));
        // cloudRooms is Full, Empty, Other, New, so index 2 is "Other", whose count rises from 1
        // to 2 on joining.
        Assert.Equal(2, PhotonNetwork.cloudRooms[2].PlayerCount);
    }

    [Fact]
    public void TheGameSpawnsThePlayerItsShipAndHomePlanetAmongTheScenePlanets()
    {
        PlayerController player = EnterGame();
        Assert.Same(PhotonNetwork.LocalPlayer, player.selfPlayer);
        Assert.True(player.selfCharacterController.isControl);
        Assert.Same(player, player.selfCharacterController.selfPlayerController);
        PlanetController home = player.planetControllerList.Single();
        Assert.Same(player.selfPlayer, home.rawPlayer);
        Assert.Same(player.selfPlayer, home.ownerPlayer);
        // The home planet starts at 100 hp.
        Assert.Equal(100, home.hp);

        PlanetController[] planets = EngineLoop.Live<PlanetController>().ToArray();
        // Five planets in all, the home one included.
        Assert.Equal(5, planets.Length);
        Assert.All(planets, p => Assert.Equal("GameSceneManager", p.transform.parent.name));
        Assert.All(planets, p => Assert.Same(player.clientCamera, p.planetUICanvas.worldCamera));
    }

    [Fact]
    public void TheMothershipMovesWithTheAxesAndIsDestroyedAtNoHp()
    {
        var ship = (MothershipController)EnterGame().selfCharacterController;
        Input.axes["Horizontal"] = 1;
        // The condition is never true, so this just runs ten frames; at axis 1 the ship reaches x
        // ≈ 1, about 0.1 per frame here.
        Layout.StepUntil(() => false, 10);
        Assert.Equal(1f, ship.transform.position.x, 3);
        Assert.True(ship.movingGasObject.activeSelf);
        Input.axes["Horizontal"] = 0;
        EngineLoop.Step();
        // The gas effect turns off within one frame of the axis returning to 0.
        Assert.False(ship.movingGasObject.activeSelf);

        ship.hp = 10;
        BulletController bullet = PhotonNetwork.Instantiate("Bullet", ship.transform.position, Quaternion.identity).GetComponent<BulletController>();
        bullet.selfPlayer = "Local";
        // SendMessage calls the trigger handler directly, without needing a physics contact.
        ship.SendMessage("OnTriggerStay2D", bullet.GetComponent<Collider2D>());
        EngineLoop.Step();
        // Destroyed Unity objects compare as false, so both asserts check destruction: one bullet
        // takes the ship from 10 hp to gone.
        Assert.False(ship);
        Assert.False(bullet);
    }
}
