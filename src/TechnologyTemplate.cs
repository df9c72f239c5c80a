/*
 * One node of a player's technology tree UI. On Start a node registers with its parent
 * TechnologyTree, draws connector lines to each follow-up node, colours itself and applies the
 * rewards for its current level. A click develops a node whose prerequisites are all at their cap,
 * or raises the level of a developed node. Each change runs TechnologyUpdate, which spawns skill
 * and building icons into the player's panels or raises the levels of icons already spawned. The
 * length of descriptionStringList sets the level cap at Count - 1 and drives the coloured hover
 * text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using UnityEngine.EventSystems;

public class TechnologyTemplate : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject lineUIPrefab;
    public TechnologyTree selfTechnologyTree;
    public List<TechnologyTemplate> preTechnologyList;
    public List<TechnologyTemplate> postTechnologyList;
    /// <summary>
    /// Holds the lines that predecessor nodes draw toward this node, and this node recolours them,
    /// so each line shows the state of the node it leads to.
    /// </summary>
    protected List<GameObject> technologyLineList = new List<GameObject>();
    /// <summary>
    /// Each entry spawns its item at its first listed level and upgrades it at every later listed
    /// level.
    /// </summary>
    public List<SkillUpgradeRequirement> skillRequirementList;
    public List<PlanetBuildingUpgradeRequirement> planetBuildingRequirementList;
    public bool isDeveloped;
    public bool isPointerStay;
    /// <summary>
    /// Level is 0 before development and 1 once developed, and it is capped at
    /// descriptionStringList.Count - 1.
    /// </summary>
    public int level;
    public List<string> descriptionStringList;

    // Start is called before the first frame update
    private void Start()
    {
        selfTechnologyTree = transform.parent.GetComponent<TechnologyTree>();
        // Registration comes first so that CheckCondition can move a node already marked developed
        // in the inspector into the developed list.
        selfTechnologyTree.undevelopedTechnologyList.Add(this);

        InitTechnologyTreeBranch();
        CheckCondition();
        // Running this at level 0 spawns, without any click, each entry whose first listed level
        // is 0.
        TechnologyUpdate();
    }

    // Update is called once per frame
    void Update()
    {
        // 设置信息板位置为鼠标位置
        if (isPointerStay)
        {
            selfTechnologyTree.selfPlayerController.descriptionFrame.transform.position = Input.mousePosition;
            selfTechnologyTree.selfPlayerController.descriptionFrame.GetComponent<RectTransform>().pivot = new Vector2(Input.mousePosition.x > Screen.width / 2 ? 1 : 0, Input.mousePosition.y > Screen.height / 2 ? 1 : 0);
        }
    }

    public void InitTechnologyTreeBranch()
    {
        foreach (TechnologyTemplate postTechnology in postTechnologyList)
        {
            // Each follow-up gets an elbow of three pieces: a horizontal half-width piece growing
            // right from this node, a vertical piece at the midpoint that spans the height gap,
            // and a horizontal half-width piece growing left from the follow-up.
            Vector2 midPoint = (transform.position + postTechnology.transform.position) / 2;

            // 目标方向的x线
            RectTransform postLineX = Instantiate(lineUIPrefab, transform.position, Quaternion.identity, transform).GetComponent<RectTransform>();
            postLineX.pivot = new Vector2(0, 0.5f);
            // For example, anchored x values of 0 and 400 give a width of 200, which is half the
            // gap, and the thickness is 30.
            postLineX.sizeDelta = new Vector2(Mathf.Abs(postTechnology.GetComponent<RectTransform>().anchoredPosition.x - transform.GetComponent<RectTransform>().anchoredPosition.x) / 2, 30);
            // Moving the line to the first sibling draws it behind this node's other children.
            postLineX.SetAsFirstSibling();
            postTechnology.technologyLineList.Add(postLineX.gameObject);

            // 目标方向的y线
            RectTransform postLineY = Instantiate(lineUIPrefab, midPoint, Quaternion.identity, transform).GetComponent<RectTransform>();
            postLineY.sizeDelta = new Vector2(30, Mathf.Abs(postTechnology.GetComponent<RectTransform>().anchoredPosition.y - transform.GetComponent<RectTransform>().anchoredPosition.y));
            postLineY.SetAsFirstSibling();
            postTechnology.technologyLineList.Add(postLineY.gameObject);

            // 自身方向的x线
            RectTransform prelineX = Instantiate(lineUIPrefab, postTechnology.transform.position, Quaternion.identity, transform).GetComponent<RectTransform>();
            prelineX.pivot = new Vector2(1, 0.5f);
            prelineX.sizeDelta = postLineX.sizeDelta;
            prelineX.SetAsFirstSibling();
            postTechnology.technologyLineList.Add(prelineX.gameObject);
        }
    }
    // 檢查條件
    public void CheckCondition()
    {
        if (isDeveloped == true)
        {
            // Developing sets the level to 1 and moves the node from the undeveloped list to the
            // developed list.
            level = 1;
            selfTechnologyTree.undevelopedTechnologyList.Remove(this);
            selfTechnologyTree.developedTechnologyList.Add(this);

            GetComponent<Image>().color = Color.green;
            foreach (GameObject tempGameObject in technologyLineList)
            {
                tempGameObject.GetComponent<Image>().color = Color.green;
            }
        }
        else if (preTechnologyList.All(n => n.level >= n.descriptionStringList.Count - 1))
        {
            // When every prerequisite is at its cap, or there are none because All is true on an
            // empty list, the node is available and shown blue.
            GetComponent<Image>().color = Color.blue;
            foreach (GameObject tempGameObject in technologyLineList)
            {
                tempGameObject.GetComponent<Image>().color = Color.blue;
            }
        }
        else
        {
            // Otherwise a prerequisite is below its cap, so the node is locked and shown red.
            GetComponent<Image>().color = Color.red;
            foreach (GameObject tempGameObject in technologyLineList)
            {
                tempGameObject.GetComponent<Image>().color = Color.red;
            }
        }
    }

    public void TechnologyUpdate()
    {
        foreach (SkillUpgradeRequirement temp in skillRequirementList)
        {
            // 如果技能需求列表的第一项等级要求，为该科技等级，则贴上标记到技能上/升级技能
            if (temp.requiredTechnologyLevelList[0] == level)
            {
                Vector3 positionOffset = Vector3.zero;
                SkillTemplate tempSkill = Instantiate(temp.getSkill, selfTechnologyTree.selfPlayerController.skillPanelContent.transform);
                // Replacing getSkill with the spawned instance makes later upgrades change the
                // instance rather than the prefab: for levels [1, 3, 4] the skill appears at level
                // 1 and gains a level at 3 and again at 4.
                temp.getSkill = tempSkill;
                // This is assigned before the skill's Start, which reads it in InitSkill.
                tempSkill.selfPlayerController = selfTechnologyTree.selfPlayerController;
                // Each type has its own row, each 200 units below the previous one, and the type's
                // existing count sets the column, so the third Attack skill lands at (400, -400).
                switch (temp.getSkill.skillType)
                {
                    case SkillTemplate.SkillType.Moving:
                        positionOffset = new Vector3(selfTechnologyTree.movingTypeSkillList.Count * 200, 0, 0);
                        selfTechnologyTree.movingTypeSkillList.Add(tempSkill);
                        break;
                    case SkillTemplate.SkillType.Exploring:
                        positionOffset = new Vector3(selfTechnologyTree.exploringTypeSkillList.Count * 200, -200, 0);
                        selfTechnologyTree.exploringTypeSkillList.Add(tempSkill);
                        break;
                    case SkillTemplate.SkillType.Attack:
                        positionOffset = new Vector3(selfTechnologyTree.attackTypeSkillList.Count * 200, -400, 0);
                        selfTechnologyTree.attackTypeSkillList.Add(tempSkill);
                        break;
                    case SkillTemplate.SkillType.Unit:
                        positionOffset = new Vector3(selfTechnologyTree.unitTypeSkillList.Count * 200, -600, 0);
                        selfTechnologyTree.unitTypeSkillList.Add(tempSkill);
                        break;
                }

                tempSkill.transform.localPosition += positionOffset;
            }
            // 反之则單純升級功能
            else
            {
                if (temp.requiredTechnologyLevelList.Contains(level))
                {
                    temp.getSkill.level++;
                }
            }
        }
        foreach (PlanetBuildingUpgradeRequirement temp in planetBuildingRequirementList)
        {
            if (temp.requiredTechnologyLevelList[0] == level)
            {
                PlanetBuildingTemplate tempBuilding = Instantiate(temp.getPlanetBuilding, selfTechnologyTree.selfPlayerController.planetManagementPanel.transform);
                // Buildings share one row, with one column for each building already spawned.
                tempBuilding.transform.localPosition += new Vector3(selfTechnologyTree.planetBuildingList.Count * 200, 0, 0);
                tempBuilding.selfPlayerController = selfTechnologyTree.selfPlayerController;
                temp.getPlanetBuilding = tempBuilding;
                selfTechnologyTree.planetBuildingList.Add(tempBuilding);
            }
            else
            {
                if (temp.requiredTechnologyLevelList.Contains(level))
                {
                    temp.getPlanetBuilding.level++;
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (isDeveloped == false && (preTechnologyList.Count == 0 || preTechnologyList.All(n => n.level >= n.descriptionStringList.Count - 1)))
        {
            isDeveloped = true;
            CheckCondition();
            TechnologyUpdate();
        }
        else if (isDeveloped == true && level < descriptionStringList.Count - 1)
        {
            // The level rises by one per click up to the cap, so with four descriptions the levels
            // run from 1 to 3.
            level++;
            TechnologyUpdate();
            foreach (TechnologyTemplate temp in postTechnologyList)
            {
                // Follow-up nodes recheck their state so they turn blue once this node reaches its
                // cap.
                temp.CheckCondition();
            }
        }
        // Calling OnPointerEnter again rebuilds the hover text for the new level.
        OnPointerEnter(eventData);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        selfTechnologyTree.selfPlayerController.descriptionFrame.SetActive(true);
        string tempString = descriptionStringList[0];
        for (int a = 1; a < descriptionStringList.Count; a++)
        {
            // Line a is green once that level is reached, blue if it is the next level and the
            // prerequisites are at their cap, and red otherwise: at level 1 with four descriptions
            // and prerequisites at cap, the lines show green, blue and red.
            tempString += "\n<color=" + (level >= a ? "green" : (level >= a - 1 && preTechnologyList.All(n => n.level >= n.descriptionStringList.Count - 1) ? "blue" : "red")) + ">" + descriptionStringList[a] + "</color>";
        }
        selfTechnologyTree.selfPlayerController.descriptionFrame.GetComponentInChildren<TextMeshProUGUI>().text = tempString;
        isPointerStay = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        selfTechnologyTree.selfPlayerController.descriptionFrame.SetActive(false);
        isPointerStay = false;
    }
}
/// <summary>
/// Pairs a skill, edited in the inspector, with the tree levels that affect it. getSkill starts as
/// a prefab and is replaced by the spawned instance, and the level list must not be empty because
/// its first entry is read.
/// </summary>
[System.Serializable]
public class SkillUpgradeRequirement
{
    public SkillTemplate getSkill;
    public List<int> requiredTechnologyLevelList;
}
[System.Serializable]
public class PlanetBuildingUpgradeRequirement
{
    public PlanetBuildingTemplate getPlanetBuilding;
    public List<int> requiredTechnologyLevelList;
}
