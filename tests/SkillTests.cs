/*
 * Exercises the technology tree and the skills it unlocks: binding a skill to an input button by
 * dragging, the warp drive and its shadows, the pathfinder ship and the gatekeeper's explore
 * circle. Bind and Use replay pointer gestures by calling the handlers in order and moving
 * Input.mousePosition between calls, so the drop target and the aim come from the mouse position.
 * Each test first develops technologies with the inherited Develop helper, because the skill
 * components only appear in the panels after that. Metal counts are set by hand before each use to
 * test the costs.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SkillTests : Host
{
    /// <summary>
    /// One event object serves every handler; it is never changed, since the gestures are steered
    /// through Input.mousePosition.
    /// </summary>
    static readonly PointerEventData pointer = new PointerEventData();

    // Drags the skill from its panel onto the input button, and returns the button.
    static SkillInputButton Bind(PlayerController player, SkillTemplate skill)
    {
        // Always the first input button; the second is checked to stay unbound.
        GameObject button = player.inputControlButtonList[0];
        skill.OnPointerDown(pointer);
        // The mouse sits on the button before the drag and release, so the drop lands on it.
        Input.mousePosition = button.transform.position;
        skill.OnDrag(pointer);
        skill.OnPointerUp(pointer);
        return button.GetComponent<SkillInputButton>();
    }

    /// <summary>
    /// Presses the button, aims at an offset from its centre, holds for heldFrames frames and
    /// releases; with the default 0 the release follows the drag at once.
    /// </summary>
    static void Use(SkillInputButton button, Vector3 aim, int heldFrames = 0)
    {
        button.OnPointerDown(pointer);
        Input.mousePosition = button.transform.position + aim;
        button.OnDrag(pointer);
        Layout.StepUntil(() => false, heldFrames);
        button.OnPointerUp(pointer);
    }

    [Fact]
    public void DevelopingTechnologiesUnlocksSkillsAndBuildingsLevelsThemAndColoursTheTree()
    {
        PlayerController player = EnterGame();
        var warp = Layout.Find<TechnologyTemplate>("WarpTechnology");
        var explore = Layout.Find<TechnologyTemplate>("ExploreTechnology");
        Develop("ExploreTechnology", 1);
        // Developing explore before warp fails, and the tree marks it red.
        Assert.False(explore.isDeveloped);
        Assert.Equal(Color.red, explore.GetComponent<Image>().color);

        Develop("WarpTechnology", 1);
        // Developed technologies turn green.
        Assert.Equal(Color.green, warp.GetComponent<Image>().color);
        WarpDrive warpDrive = player.skillPanelContent.GetComponentInChildren<WarpDrive>();
        // The skill's level follows its technology's level, here 1 and then 3.
        Assert.Equal(1, warpDrive.level);
        Develop("WarpTechnology", 3);
        Assert.Equal(3, warp.level);
        Assert.Equal(3, warpDrive.level);
        // By warp level 3, explore turns blue while still undeveloped.
        Assert.Equal(Color.blue, explore.GetComponent<Image>().color);

        Develop("ExploreTechnology", 1);
        Assert.True(explore.isDeveloped);
        Assert.NotNull(player.skillPanelContent.GetComponentInChildren<WideExplore>());
        Assert.NotNull(player.skillPanelContent.GetComponentInChildren<PathfinderShip>());
        // Explore adds two skills and a building upgrade, the last one in the planet management
        // panel.
        Assert.NotNull(player.planetManagementPanel.GetComponentInChildren<MiningUpgrade>());
    }

    [Fact]
    public void ASkillDroppedOnAnInputButtonIsBoundAndHoverShowsItsDescription()
    {
        PlayerController player = EnterGame();
        Develop("WarpTechnology", 1);
        WarpDrive skill = player.skillPanelContent.GetComponentInChildren<WarpDrive>();
        Vector3 home = skill.transform.position;
        SkillInputButton button = Bind(player, skill);
        Assert.Same(skill, button.connectedSkill);
        Assert.Same(skill.transform.GetChild(0).GetComponent<Image>().sprite, button.transform.GetChild(0).GetComponent<Image>().sprite);
        // Dropping leaves the skill icon where it was; the button copies its sprite instead.
        Assert.Equal(home, skill.transform.position);
        Assert.Null(player.inputControlButtonList[1].GetComponent<SkillInputButton>().connectedSkill);

        skill.OnPointerEnter(pointer);
        Assert.True(player.descriptionFrame.activeSelf);
        // The description begins with the name and a coloured level tag.
        Assert.StartsWith("Warp drive <color=#FF0000>Lv1</color>", player.descriptionFrame.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void WarpDriveCostsMetalChargesWhileHeldAndJumpsAlongTheAimLeavingShadows()
    {
        PlayerController player = EnterGame();
        Develop("WarpTechnology", 1);
        WarpDrive skill = player.skillPanelContent.GetComponentInChildren<WarpDrive>();
        SkillInputButton button = Bind(player, skill);
        CharacterController ship = player.selfCharacterController;
        player.metalCount = 1;
        // One metal is below the two a jump spends, so ten frames of charging move nothing and
        // cost nothing.
        Use(button, new Vector3(0, 100, 0), 10);
        Assert.Equal(1, player.metalCount);
        Assert.Equal(Vector3.zero, ship.transform.position);

        player.metalCount = 2;
        // With two metal and fifty held frames, the jump goes off and spends both.
        Use(button, new Vector3(0, 100, 0), 50);
        Assert.Equal(0, player.metalCount);
        Assert.Equal(1f, skill.jumpDistance, 3);
        // Three shadows must exist within twenty frames of the jump.
        Assert.True(Layout.StepUntil(() => EngineLoop.Live<WarpShadowController>().Count() == 3, 20));
        // The aim is 100 units straight up but the ship lands at y = 1, the jumpDistance, so the
        // aim sets only the direction.
        Assert.Equal(1f, ship.transform.position.y, 3);
        Assert.Equal(0f, ship.transform.position.x, 3);
    }

    [Fact]
    public void AWarpShadowPassesItsDamageToItsShipAndFadesAfterItsTime()
    {
        PlayerController player = EnterGame();
        Develop("WarpTechnology", 1);
        player.metalCount = 2;
        Use(Bind(player, player.skillPanelContent.GetComponentInChildren<WarpDrive>()), new Vector3(100, 0, 0), 5);
        EngineLoop.Step();
        WarpShadowController shadow = EngineLoop.Live<WarpShadowController>().First();
        BulletController bullet = PhotonNetwork.Instantiate("Bullet", shadow.transform.position, Quaternion.identity).GetComponent<BulletController>();
        bullet.selfPlayer = "Local";
        shadow.SendMessage("OnTriggerStay2D", bullet.GetComponent<Collider2D>());
        // A bullet hitting the shadow leaves the ship, not the shadow, at 90 hp.
        Assert.Equal(90, player.selfCharacterController.hp);
        // The shadow must be destroyed within sixty frames.
        Assert.True(Layout.StepUntil(() => !shadow, 60));
    }

    [Fact]
    public void APathfinderShipTakesCameraAndControlFindsTargetsAndGivesThemBack()
    {
        PlayerController player = EnterGame();
        Develop("WarpTechnology", 3);
        Develop("ExploreTechnology", 1);
        SkillInputButton button = Bind(player, player.skillPanelContent.GetComponentInChildren<PathfinderShip>());
        CharacterController ship = player.selfCharacterController;
        Camera shipCamera = player.clientCamera;
        player.metalCount = 30;
        Use(button, new Vector3(100, 0, 0));
        EngineLoop.Step();
        var pathfinder = Assert.IsType<PathfinderShipController>(player.selfCharacterController);
        // Launching costs 20 metal, from 30 down to 10.
        Assert.Equal(10, player.metalCount);
        Assert.Same(pathfinder.characterCamera, player.clientCamera);
        Assert.True(pathfinder.isControl && pathfinder.characterCamera.enabled);
        // Control and the active camera both move from the ship to the pathfinder.
        Assert.False(ship.isControl || shipCamera.enabled);

        var stranger = Object.Instantiate(Resources.Load<GameObject>("Mothership")).GetComponent<CharacterController>();
        stranger.selfPlayer = player.selfPlayer;
        // A mothership found by the pathfinder becomes the AI controller's target.
        Discover(pathfinder, stranger);
        Assert.Same(stranger, player.aiController.targetCharacter);

        // A second use recalls the pathfinder, handing control and camera back to the ship.
        Use(button, new Vector3(100, 0, 0));
        EngineLoop.Step();
        Assert.False(pathfinder);
        Assert.Same(ship, player.selfCharacterController);
        Assert.True(ship.isControl && shipCamera.enabled);
    }

    [Fact]
    public void TheExploreCircleFollowsTheGatekeeperGrowsWithLevelAndFindsPlanets()
    {
        PlayerController player = EnterGame("JoinTestAsGatekeeper");
        Develop("WarpTechnology", 3);
        Develop("ExploreTechnology", 1);
        SkillEntity circle = EngineLoop.Live<SkillEntity>().Single();
        // At warp 3 and explore 1 the circle's scale is 3.5.
        Assert.Equal(3.5f, circle.transform.localScale.x, 3);
        player.selfCharacterController.transform.position = new Vector3(2, 2, 0);
        EngineLoop.Step();
        // One frame after the gatekeeper moves, the circle sits on it.
        Assert.Equal(new Vector3(2, 2, 0), circle.transform.position);

        Use(Bind(player, player.skillPanelContent.GetComponentInChildren<WideExplore>()), new Vector3(100, 0, 0));
        // Using the skill fires the circle's start trigger.
        Assert.Contains("WideExploreStart", circle.GetComponent<Animator>().triggers);
        PlanetController[] planets = NeutralPlanets();
        circle.SendMessage("OnTriggerEnter2D", planets[0].GetComponent<Collider2D>());
        Discover(player.selfCharacterController, planets[1]);
        // One planet is found through the circle's trigger and one by direct discovery; both are
        // added in that order to a list that was empty for the gatekeeper.
        Assert.Equal(planets.Take(2), player.planetControllerList);
    }
}
