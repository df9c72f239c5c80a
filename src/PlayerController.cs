/*
 * Holds per-player state and panels. Awake registers the controller in the static playerPair under
 * its view's owner, and Update reads the movement axes only on the owning client. RefreshData
 * rebuilds one planet management unit per known planet, and RpcPlayerChange applies a synced metal
 * count.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

public class PlayerController : MonoBehaviourPun
{
    public static Dictionary<object, PlayerController> playerPair = new Dictionary<object, PlayerController>();
    public object selfPlayer;
    public CharacterController selfCharacterController;
    public AIController aiController;
    public Camera clientCamera;
    public AudioSource clientAudioSource;
    public Animator playerAnimator;
    public Vector2 inputVector;
    public int metalCount;
    public PlanetController targetPlanet;
    public List<PlanetController> planetControllerList = new List<PlanetController>();
    public GameObject descriptionFrame;
    public GameObject skillPanelContent;
    public GameObject planetManagementPanel;
    public PlanetManagementUnitController planetManagementUnitPrefab;
    public List<GameObject> panelList = new List<GameObject>();
    public List<GameObject> inputControlButtonList = new List<GameObject>();
    private List<PlanetManagementUnitController> planetManagementUnitList = new List<PlanetManagementUnitController>();

    void Awake()
    {
        selfPlayer = photonView.Owner;
        // Assigning by indexer replaces any earlier controller under the same owner instead of
        // throwing.
        playerPair[selfPlayer] = this;
    }

    void Update()
    {
        if (photonView.IsMine)
        {
            inputVector = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }
    }

    // 重建行星管理面板
    public void RefreshData()
    {
        // Old units are destroyed first so repeated refreshes do not pile up.
        foreach (PlanetManagementUnitController unit in planetManagementUnitList)
        {
            Destroy(unit.gameObject);
        }
        planetManagementUnitList.Clear();

        for (int i = 0; i < planetControllerList.Count; i++)
        {
            PlanetManagementUnitController unit = Instantiate(planetManagementUnitPrefab, planetManagementPanel.transform);
            unit.selfPlayerController = this;
            unit.selfPlanetController = planetControllerList[i];
            // Offsets add to the prefab's own position: three planets give y shifts of 0, -200 and
            // -400.
            unit.transform.localPosition += new Vector3(0, -i * 200, 0);
            planetManagementUnitList.Add(unit);
        }
    }

    public void OnClickPanelButton(int index)
    {
        // An index outside the list hides every panel.
        for (int i = 0; i < panelList.Count; i++)
        {
            panelList[i].SetActive(i == index);
        }
    }

    public void OnClickBreakdownButton()
    {
        // targetPlanet must be set before these buttons are used; nothing checks it for null.
        targetPlanet.BreakdownFromPlayer(this);
    }

    public void OnClickCoexistButton()
    {
        targetPlanet.CoexistFromPlayer(this);
    }

    [PunRPC]
    public void RpcPlayerChange(Hashtable changedProps)
    {
        // The value must be boxed as an int for this unboxing cast; a missing key keeps the
        // current count.
        metalCount = changedProps.ContainsKey("metalCount") ? (int)changedProps["metalCount"] : metalCount;
    }
}
