/*
 * Base behaviour for a skill icon that can be dragged and also used. Releasing the icon over any
 * of the player's input buttons binds the skill to that button and copies its sprite, and the icon
 * then returns to where the press began. Hovering shows the player's shared description frame,
 * which Update keeps at the pointer. A separate cycle of OnPointerDownSkill, OnDragSkill and
 * OnPointerUpSkill pays metal and shows the aim arrow, turns the aim, then plays the sound and
 * calls UseSkill, which subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ExitGames.Client.Photon;
using UnityEngine.EventSystems;
using Photon.Pun;

public class SkillTemplate : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public AudioClip skillSound;
    // player which own this skill
    public PlayerController selfPlayerController;
    public SkillEntity skillEntity;
    public GameObject targetSkillInputButton;
    // object from pivot to attack direction
    public GameObject attackDirectionObject;
    // object which will display aim vector
    public GameObject attackArrowObject;
    // origin UI position
    public Vector3 skillUIPosition;
    // vector which of aim current direction
    public Vector3 attackVector;
    // skill type
    public enum SkillType { Moving, Exploring, Attack, Unit }
    public SkillType skillType;
    public TechnologyTemplate requireTechnology;
    /// <summary>
    /// Fills the second format slot of the description text, and InitSkill forces it to 6 when the
    /// owner's character is a GatekeeperController.
    /// </summary>
    public int level;
    public int metalCost;
    /// <summary>
    /// True only between a paid OnPointerDownSkill and the next OnPointerUpSkill, so a release
    /// without a successful press never reaches UseSkill.
    /// </summary>
    public bool isPress = false;
    public bool isPointerStay = false;
    public string descriptionString;

    public virtual void Start()
    {
        InitSkill();
    }
    public virtual void Update()
    {
        if (isPointerStay)
        {
            selfPlayerController.descriptionFrame.transform.position = Input.mousePosition;
            // The pivot picks the frame corner that faces the screen centre so the frame opens
            // inward: on a 1920-wide screen a pointer at x 1500 gives pivot x 1, and the frame
            // extends to the left.
            selfPlayerController.descriptionFrame.GetComponent<RectTransform>().pivot = new Vector2(Input.mousePosition.x > Screen.width / 2 ? 1 : 0, Input.mousePosition.y > Screen.height / 2 ? 1 : 0);
        }
    }

    public void InitSkill()
    {
        // Needs selfPlayerController to be assigned already, and TechnologyTemplate sets it right
        // after instantiating the skill, before Start runs.
        attackDirectionObject = selfPlayerController.selfCharacterController.attackDirectionObject;
        attackArrowObject = selfPlayerController.selfCharacterController.attackArrowObject;

        if (selfPlayerController.selfCharacterController is GatekeeperController)
        {
            level = 6;
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        skillUIPosition = transform.position;
    }
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = Input.mousePosition;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Every overlapping button is bound, so a drop that spans two buttons binds the skill to
        // both.
        foreach (GameObject n in selfPlayerController.inputControlButtonList)
        {
            if (Tool.IsRectTransformOverlap(this.gameObject, n))
            {
                n.GetComponent<SkillInputButton>().connectedSkill = this;
                n.transform.GetChild(0).GetComponent<Image>().sprite = transform.GetChild(0).GetComponent<Image>().sprite;
            }
        }
        transform.position = skillUIPosition;
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        selfPlayerController.descriptionFrame.SetActive(true);
        // descriptionString is a format string: {0} receives the red hex colour code and {1}
        // receives the level, and literal backslash-n pairs become real line breaks.
        selfPlayerController.descriptionFrame.GetComponentInChildren<TextMeshProUGUI>().text = string.Format(descriptionString, ColorUtility.ToHtmlStringRGB(Color.red), level).Replace("\\n", "\n");
        isPointerStay = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        selfPlayerController.descriptionFrame.SetActive(false);
        isPointerStay = false;
    }

    public virtual void OnPointerDownSkill()
    {
        if (selfPlayerController.metalCount >= metalCost)
        {
            if (selfPlayerController.selfCharacterController.isControl)
            {
                selfPlayerController.metalCount -= metalCost;

                isPress = true;
                attackArrowObject.SetActive(true);
            }
        }
    }
    public virtual void OnDragSkill(Vector3 attackVector)
    {
        this.attackVector = attackVector;
        attackDirectionObject.transform.right = this.attackVector;
    }
    public virtual void OnPointerUpSkill()
    {
        if (isPress)
        {
            isPress = false;
            attackArrowObject.SetActive(false);
            selfPlayerController.clientAudioSource.clip = skillSound;
            selfPlayerController.clientAudioSource.Play();
            UseSkill();
        }
    }
    public virtual void UseSkill() { }
}
