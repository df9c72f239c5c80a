/*
 * Checks planet behaviour in the test room: ownership by coexisting, metal production, buying
 * armies and breaking a planet down, defence fire, the neutron star's signal, the selection panel,
 * a building upgrade and OnStateCallBack's events. The stub engine plays no animator states and
 * has no physics. So each test runs the planet's state methods through Layout.Play and delivers
 * trigger messages by hand with SendMessage, Discover and Select. It then steps frames wherever a
 * destroy or a moving object must finish.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PlanetTests : Host
{
    [Fact]
    public void CoexistingMakesTheStrongestPowerTheOwnerAndShowsItsName()
    {
        PlayerController player = EnterGame();
        PlanetController planet = NeutralPlanets()[0];
        Layout.Play(planet, "UpdatePlanetAttribute");
        Assert.Equal("Local", planet.ownerPlayer);

        Discover(player.selfCharacterController, planet);
        Select(planet);
        Layout.Click("CoexistButton");
        Layout.Play(planet, "UpdatePlanetAttribute");
        Assert.Same(player.selfPlayer, planet.ownerPlayer);
        Assert.Equal(PhotonNetwork.LocalPlayer.NickName, planet.controllerNameText.text);

        // Two more players coexist as strongly: no one holds half the power, so the planet has no owner and yields nothing.
        planet.ownerPowerNumber[new Photon.Realtime.Player()] = 100;
        planet.ownerPowerNumber[new Photon.Realtime.Player()] = 100;
        Layout.Play(planet, "UpdatePlanetAttribute", "ProduceResource");
        EngineLoop.Step();
        Assert.Null(planet.selfPlayerController);
        Assert.Equal(0, player.metalCount);
    }

    [Fact]
    public void ProductionMovesMinedMetalToTheOwner()
    {
        PlayerController player = EnterGame();
        PlanetController home = player.planetControllerList[0];
        int metal = home.metalCount;
        Layout.Play(home, "UpdatePlanetAttribute", "ProduceResource");
        // One production run moves 5 metal, so the planet loses exactly what its owner gains.
        Assert.Equal(5, player.metalCount);
        Assert.Equal(metal - 5, home.metalCount);
    }

    [Fact]
    public void BreakdownBuysArmiesWinsTheBattleAndTakesHpForMetal()
    {
        PlayerController player = EnterGame();
        PlanetController planet = NeutralPlanets()[0];
        Discover(player.selfCharacterController, planet);
        Select(planet);
        // 4 metal is too little for one purchase. The later 4 clicks spend 20 metal down to 0 and
        // give 400 army, which puts the price at 5 metal for 100.
        player.metalCount = 4;
        Layout.Click("BreakdownButton");
        Assert.Equal(4, player.metalCount);
        Assert.Empty(planet.ownerLeftArmy);

        player.metalCount = 20;
        for (int i = 0; i < 4; i++)
            Layout.Click("BreakdownButton");
        Assert.Equal(0, player.metalCount);
        Assert.Equal(400, planet.ownerLeftArmy[player.selfPlayer]);
        // The battle may take several runs of UpdatePlanetAttribute. The cap of 30 makes a battle
        // that never ends fail the assertion instead of hanging.
        for (int i = 0; i < 30 && !planet.planetAnimator.GetBool("BreakdownMode"); i++)
            Layout.Play(planet, "UpdatePlanetAttribute");
        Assert.True(planet.planetAnimator.GetBool("BreakdownMode"));
        Assert.Equal(0, planet.defendArmy);

        int hp = planet.hp;
        Layout.Play(planet, "Breakdowning");
        Assert.Equal(hp - 10, planet.hp);
        Assert.Equal(10, player.metalCount);
        // With 10 metal, two more purchases would be affordable, so the unchanged count shows the
        // button buys nothing once breakdown has begun.
        Layout.Click("BreakdownButton");
        Assert.Equal(10, player.metalCount);
    }

    [Fact]
    public void APlanetTargetsAForeignCharacterAndItsBulletHurtsIt()
    {
        CharacterController ship = EnterGame().selfCharacterController;
        PlanetController planet = NeutralPlanets()[0];
        Layout.Play(planet, "UpdatePlanetAttribute");
        ship.transform.position = planet.transform.position + new Vector3(3, 0, 0);
        // With no physics, the ship's collider is handed by hand to the planet's own trigger and
        // to its warning range, as the engine would do on contact.
        planet.SendMessage("OnTriggerEnter2D", ship.GetComponent<Collider2D>());
        planet.GetComponentInChildren<PlanetWarningRangeController>().SendMessage("OnTriggerStay2D", ship.GetComponent<Collider2D>());
        Assert.Same(ship.gameObject, planet.defendTarget);
        Assert.True(planet.planetAnimator.GetBool("DefendMode"));

        Layout.Play(planet, "DefendAttack");
        BulletController bullet = EngineLoop.Live<BulletController>().Single();
        // The bullet moves over frames, capped at 100 Steps. Its hit is then delivered by hand,
        // and the following Step lets the end-of-frame destroy make the bullet read false.
        Assert.True(Layout.StepUntil(() => (bullet.transform.position - ship.transform.position).magnitude < 0.5f, 100));
        ship.SendMessage("OnTriggerStay2D", bullet.GetComponent<Collider2D>());
        EngineLoop.Step();
        Assert.Equal(90, ship.hp);
        Assert.False(bullet);
    }

    [Fact]
    public void CoexistingWithTheNeutronStarTurnsItsSignalToTheGatekeeper()
    {
        PlayerController player = EnterGame("JoinTestAsGatekeeper");
        PlanetController star = EngineLoop.Live<NeutronStarController>().Single();
        Discover(player.selfCharacterController, star);
        Select(star);
        Layout.Click("CoexistButton");
        Assert.True(star.planetAnimator.GetBool("Is_SignalActive"));
        Vector3 toGatekeeper = (GatekeeperController.instance.transform.position - star.transform.position).normalized;
        Vector3 signal = star.attackDirectionObject.transform.right;
        // A dot product of at least 0.707, the cosine of 45 degrees, puts the signal within 45
        // degrees of the direction to the gatekeeper.
        Assert.True(signal.x * toGatekeeper.x + signal.y * toGatekeeper.y >= 0.707f);
    }

    [Fact]
    public void SelectingAKnownPlanetOpensThePanelWithUnitsColouredByOwner()
    {
        PlayerController player = EnterGame();
        PlanetController home = player.planetControllerList[0];
        PlanetController[] neutral = NeutralPlanets();
        foreach (PlanetController planet in neutral)
            Layout.Play(planet, "UpdatePlanetAttribute");
        neutral[0].defendArmy = 0;
        neutral[1].defendArmy = 100;
        Discover(player.selfCharacterController, neutral[0]);
        Discover(player.selfCharacterController, neutral[1]);
        // neutral[2] was never discovered, so selecting it sets no target.
        Select(neutral[2]);
        Assert.Null(player.targetPlanet);

        Select(home);
        Assert.Same(home, player.targetPlanet);
        Assert.Equal(new[] { false, true, false }, player.panelList.Select(p => p.activeSelf));
        Layout.Play(home, "UpdatePlanetAttribute");
        EngineLoop.Step();
        var units = EngineLoop.Live<PlanetManagementUnitController>().ToList();
        Assert.Equal(new[] { Color.green, Color.blue, Color.red }, units.Select(u => u.planetIconbackground.color));
        Assert.Equal("母星", units[0].planetNameText.text);
    }

    [Fact]
    public void AMiningUpgradeGoesOntoTheTargetPlanetOnce()
    {
        PlayerController player = EnterGame();
        Develop("WarpTechnology", 3);
        Develop("ExploreTechnology", 1);
        PlanetBuildingTemplate building = player.planetManagementPanel.GetComponentInChildren<MiningUpgrade>();
        PlanetController home = player.planetControllerList[0];
        Select(home);
        building.OnPointerDown(new PointerEventData());
        // The second press is the duplicate case: the planet must keep one building and the mining
        // speed of a single upgrade.
        building.OnPointerDown(new PointerEventData());
        Assert.Equal(6, home.miningSpeed);
        Assert.Same(building, home.planetBuildingList.Single());
    }

    [Fact]
    public void OnStateCallBackSendsItsEventsToThePlanet()
    {
        EnterGame();
        PlanetController planet = NeutralPlanets()[0];
        // The callback is built by hand because the stub's Animator plays no states. Enter and
        // update each send Coexisting, and exit sends PlanetDestroy.
        var state = new OnStateCallBack { stateEnterEvent = new[] { "Coexisting" }, stateUpdateEvent = new[] { "Coexisting" }, stateExitEvent = new[] { "PlanetDestroy" } };
        state.OnStateEnter(planet.planetAnimator, new AnimatorStateInfo(), 0);
        state.OnStateUpdate(planet.planetAnimator, new AnimatorStateInfo(), 0);
        Assert.Equal(100, planet.planetAnimator.GetFloat("CoexistProgress"));
        state.OnStateExit(planet.planetAnimator, new AnimatorStateInfo(), 0);
        // The destroy lands at the end of a frame, so a Step is needed before the planet reads
        // false.
        EngineLoop.Step();
        Assert.False(planet);
    }
}
