/*
 * Holds one planet's state: resources, hp, defense and the power each player holds over it, and
 * works out the planet's owner from that power. The owning client of the photonView rolls the
 * starting resources, decides ownership in UpdatePlanetAttribute, hands mined or broken-down metal
 * to players through RPCs, and tracks hostile characters to shoot at. Other clients receive these
 * values through OnPhotonSerializeView. Owners and power entries are keyed by plain objects, and
 * the string "Local" is treated as having no player owner. PlayerController.playerPair maps these
 * keys to controllers and must hold the local player before a planet starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using TMPro;

public class PlanetController : MonoBehaviourPunCallbacks, IPunObservable
{
    /// <summary>
    /// This field is static, so it counts across every planet; the first planet created while it is
    /// 0 gets ID 1.
    /// </summary>
    public static int planetAmount;
    public int planetID;
    public int hp;
    public int hpMax;
    public int size;
    public int metalCount;
    public int gasCount;
    public int nuclearCount;
    public int miningSpeed;
    public int gasCollectingSpeed;
    public float defendRatio;
    public float defendArmy;
    public object ownerPlayer;
    public object rawPlayer;
    public PlayerController selfPlayerController;
    /// <summary>
    /// Power that each key holds over the planet; UpdatePlanetAttribute gives ownership to the
    /// largest entry only when it has at least half the total.
    /// </summary>
    public Dictionary<object, float> ownerPowerNumber = new Dictionary<object, float>();
    public Dictionary<object, float> ownerLeftArmy = new Dictionary<object, float>();
    /// <summary>
    /// Per-player amount taken from hp and given to that player as metal each time Breakdowning
    /// runs.
    /// </summary>
    public Dictionary<object, int> ownerBreakdownSpeed = new Dictionary<object, int>();
    public TextMeshPro controllerNameText;
    public List<PlanetBuildingTemplate> planetBuildingList = new List<PlanetBuildingTemplate>();
    public List<CharacterController> defendTargetCharacterList = new List<CharacterController>();
    public float defendAttackCooldownTimer;
    public Animator planetAnimator;
    public Canvas planetUICanvas;
    public GameObject attackDirectionObject;
    public GameObject hpBar;
    public GameObject defendTarget;

    private void Awake()
    {
        planetID = ++planetAmount;
    }

    void Start()
    {
        InitPlanet();
    }

    void Update()
    {

    }

    public virtual void InitPlanet()
    {
        // Planets are parented under the GameSceneManager object, which must exist in the scene.
        transform.parent = GameObject.Find("GameSceneManager").transform;
        planetUICanvas.worldCamera = PlayerController.playerPair[PhotonNetwork.LocalPlayer].clientCamera;
        if (photonView.IsMine)
        {
            // Only the owning client rolls these values: size is 10 to 999, metal is size times
            // 0.5 to 3 truncated (size 100 at 1.7 gives 170), gas is size times 0.1 to 0.5, and
            // nuclear is 0 to 9. hp starts at the editor-set hpMax.
            size = Random.Range(10, 1000);
            metalCount = (int)(size * Random.Range(0.5f, 3));
            gasCount = (int)(size * Random.Range(0.1f, 0.5f));
            nuclearCount = Random.Range(0, 10);
            hp = hpMax;
        }
    }


    public virtual void UpdatePlanetAttribute()
    {
        if (photonView.IsMine) 
        {
            planetAnimator.SetBool("DestroyMode", hp <= 0);
            planetAnimator.SetBool("WarningMode", defendArmy > 0);

            // Finds the key with the largest power; because the test is >=, a later key tied with
            // the current maximum replaces it.
            object maxKey = null;
            float maxValue = 0;
            float totalValue = 0;
            
            foreach (KeyValuePair<object, float> pair in ownerPowerNumber)
            {
                totalValue += pair.Value;
                if (pair.Value >= maxValue)
                {
                    maxKey = pair.Key;
                    maxValue = pair.Value;
                }
            }
            // For example, with A 30, B 20 and Local 10 the total is 60 and A holds 30, which is
            // at least 30, so A owns the planet. With A 25, B 20 and Local 15 no key reaches 30,
            // so the owner becomes null.
            object nowOwner = ownerPowerNumber[maxKey] >= totalValue / 2? maxKey : null;
            if (ownerPlayer != nowOwner)
            {
                ownerPlayer = nowOwner;
            }
        }

        // A real player owner needs its controller and name label set; both are updated only when
        // the owner's controller changes.
        if (ownerPlayer != null && !ownerPlayer.Equals("Local"))
        {
            if (selfPlayerController != PlayerController.playerPair[ownerPlayer])
            {
                selfPlayerController = PlayerController.playerPair[ownerPlayer];
                Photon.Realtime.Player ownerRealtimePlayer = ownerPlayer as Photon.Realtime.Player;
                // Photon players show their nickname; other keys fall back to ToString.
                controllerNameText.text = ownerRealtimePlayer != null ? ownerRealtimePlayer.NickName : ownerPlayer.ToString();
            }
        }
        else
        {
            if (selfPlayerController != null)
            {
                selfPlayerController = null;
            }
        }

        // For example, hp 30 of hpMax 120 scales the bar to a width of 0.25.
        hpBar.transform.localScale = new Vector3((float)hp / hpMax, 1, 1);
        // The local player's panel is refreshed only when it is viewing this planet.
        if (PlayerController.playerPair[PhotonNetwork.LocalPlayer].targetPlanet == this)
            PlayerController.playerPair[PhotonNetwork.LocalPlayer].RefreshData();
    }

    public virtual void BreakdownFromPlayer(PlayerController actionPlayer)
    {
    }

    public virtual void CoexistFromPlayer(PlayerController actionPlayer)
    {
    }

    public void ProduceResource()
    {
        if (!photonView.IsMine)
            return;

        if (ownerPlayer != null && !ownerPlayer.Equals("Local") && metalCount > 0)
        {
            // Takes the smaller of miningSpeed and the metal left, e.g. 7 metal at speed 10 moves
            // 7 and empties the planet.
            int usedMetal = (metalCount >= miningSpeed)? miningSpeed : metalCount;
            metalCount -= usedMetal;
            
            // The owner's new metal total is sent to its player object through an RPC instead of
            // being set here.
            Tool.RpcUploadInfo(PlayerController.playerPair[ownerPlayer].photonView, "RpcPlayerChange", "metalCount", PlayerController.playerPair[ownerPlayer].metalCount + usedMetal);
        }
    }

    public void Breakdowning()
    {
        if (!photonView.IsMine)
            return;

        // Each entry lowers hp by its speed and adds the same amount to that player's metal, e.g.
        // speeds 5 and 3 take 8 hp.
        foreach (KeyValuePair<object, int> pair in ownerBreakdownSpeed)
        {
            hp -= pair.Value;
            Tool.RpcUploadInfo(PlayerController.playerPair[pair.Key].photonView, "RpcPlayerChange", "metalCount", PlayerController.playerPair[pair.Key].metalCount + pair.Value);
        }
    }

    public void Coexisting()
    {
        if (!photonView.IsMine)
            return;

        // Each call raises the animator's CoexistProgress by 50.
        planetAnimator.SetFloat("CoexistProgress", planetAnimator.GetFloat("CoexistProgress")+50);
    }

    public void PlanetDestroy()
    {
        if (!photonView.IsMine)
            return;

        PhotonNetwork.Destroy(gameObject);
    }

    public void DefendAttack()
    {
        if (!photonView.IsMine)
            return;

        if (defendTarget != null)
        {
            Vector3 vector = defendTarget.transform.position - transform.position;
            // The bullet spawns one unit from the planet centre toward the target and travels
            // along that unit direction.
            Vector3 spawnPosition = transform.position + vector.normalized;
            GameObject bulletObject = PhotonNetwork.Instantiate("Bullet", spawnPosition, Quaternion.identity, 0);
            BulletController attackBullet = bulletObject.GetComponent<BulletController>();
            attackBullet.attackVector = Vector3.Normalize(vector);
            if (ownerPlayer != null)
            {
                attackBullet.selfPlayer = ownerPlayer;
            }
        }
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        // Characters that do not belong to the planet's owner are listed once as possible defense
        // targets when they enter.
        if (collision.tag == "Character" && !defendTargetCharacterList.Contains(collision.GetComponent<CharacterController>()) && collision.GetComponent<CharacterController>().selfPlayer != ownerPlayer)
        {
            defendTargetCharacterList.Add(collision.GetComponent<CharacterController>());
        }
    }

    public void OnWarningRangeTriggerStay(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        // Only listed characters count. A hostile one becomes the target if none is set, and one
        // that now belongs to the owner is unlisted and defense stops.
        if (collision.tag == "Character")
        {
            if (defendTargetCharacterList.Contains(collision.GetComponent<CharacterController>()))
            {
                if (collision.GetComponent<CharacterController>().selfPlayer != ownerPlayer)
                {
                    if (defendTarget == null)
                    {
                        planetAnimator.SetBool("DefendMode", true);
                        defendTarget = collision.gameObject;
                    }
                }
                else
                {
                    defendTargetCharacterList.Remove(collision.GetComponent<CharacterController>());
                    planetAnimator.SetBool("DefendMode", false);
                    defendTarget = null;
                }
            }
        }
    }

    public void OnWarningRangeTriggerExit(Collider2D collision)
    {
        if (!photonView.IsMine)
            return;

        if (collision.tag == "Character")
        {
            // Leaving unlists the character, and defense stops only if that character was the
            // current target.
            if (defendTargetCharacterList.Contains(collision.GetComponent<CharacterController>()))
            {
                defendTargetCharacterList.Remove(collision.GetComponent<CharacterController>());
                if (defendTarget == collision.gameObject)
                {
                    planetAnimator.SetBool("DefendMode", false);
                    defendTarget = null;
                }
            }
        }
    }

    public void OnClickPlanetButton()
    {
        // Any planet opens the panel, but only a planet in the local player's planet list becomes
        // that player's target planet.
        if (PlayerController.playerPair[PhotonNetwork.LocalPlayer].planetControllerList.Contains(this))
        {
            PlayerController.playerPair[PhotonNetwork.LocalPlayer].targetPlanet = this;
        }
        PlayerController.playerPair[PhotonNetwork.LocalPlayer].OnClickPanelButton(1);
    }

    [PunRPC]
    public void RpcPlanetPropertiesChange(ExitGames.Client.Photon.Hashtable changedProps)
    {
        // Only keys present in the table overwrite a field; missing keys keep the current value.
        ownerPowerNumber        = changedProps.ContainsKey("ownerPowerNumber") ? (Dictionary<object, float>)changedProps["ownerPowerNumber"] : ownerPowerNumber;
        ownerLeftArmy           = changedProps.ContainsKey("ownerLeftArmy") ? (Dictionary<object, float>)changedProps["ownerLeftArmy"] : ownerLeftArmy;
        ownerBreakdownSpeed     = changedProps.ContainsKey("ownerBreakdownSpeed") ? (Dictionary<object, int>)changedProps["ownerBreakdownSpeed"] : ownerBreakdownSpeed;
        rawPlayer               = changedProps.ContainsKey("rawPlayer") ? changedProps["rawPlayer"] : rawPlayer;
        ownerPlayer             = changedProps.ContainsKey("ownerPlayer") ? changedProps["ownerPlayer"] : ownerPlayer;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Writes and reads must stay in the same order and types, eleven values on each side;
        // changing one side alone breaks every read after it.
        if (stream.IsWriting)
        {
            stream.SendNext(ownerPlayer);
            stream.SendNext(defendArmy);
            stream.SendNext(ownerLeftArmy);
            stream.SendNext(defendRatio);
            stream.SendNext(ownerPowerNumber);
            stream.SendNext(hp);
            stream.SendNext(hpMax);
            stream.SendNext(ownerBreakdownSpeed);
            stream.SendNext(metalCount);
            stream.SendNext(gasCount);
            stream.SendNext(nuclearCount);
        }
        else
        {
            ownerPlayer = stream.ReceiveNext();
            defendArmy = (float)stream.ReceiveNext();
            ownerLeftArmy = (Dictionary<object, float>)stream.ReceiveNext();
            defendRatio = (float)stream.ReceiveNext();
            ownerPowerNumber = (Dictionary<object, float>)stream.ReceiveNext();
            hp = (int)stream.ReceiveNext();
            hpMax = (int)stream.ReceiveNext();
            ownerBreakdownSpeed = (Dictionary<object, int>)stream.ReceiveNext();
            metalCount = (int)stream.ReceiveNext();
            gasCount = (int)stream.ReceiveNext();
            nuclearCount = (int)stream.ReceiveNext();

            // A null owner is looked up as "Local", and GetValueOrDefault gives null when the key
            // is missing.
            if (selfPlayerController != PlayerController.playerPair.GetValueOrDefault(ownerPlayer ?? "Local"))
            {
                selfPlayerController = PlayerController.playerPair.GetValueOrDefault(ownerPlayer ?? "Local");
            }
        }
    }
}
