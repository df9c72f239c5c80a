/*
 * Per-player registry that the TechnologyTemplate children fill with spawned skills sorted by
 * type, spawned planet buildings, and the developed and undeveloped nodes. The counts in the skill
 * and building lists set where each new icon is placed, and the lifecycle methods are empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechnologyTree : MonoBehaviour
{
    public PlayerController selfPlayerController;
    public List<SkillTemplate> movingTypeSkillList = new List<SkillTemplate>();
    public List<SkillTemplate> exploringTypeSkillList = new List<SkillTemplate>();
    public List<SkillTemplate> attackTypeSkillList = new List<SkillTemplate>();
    public List<SkillTemplate> unitTypeSkillList = new List<SkillTemplate>();
    public List<PlanetBuildingTemplate> planetBuildingList = new List<PlanetBuildingTemplate>();
    public List<TechnologyTemplate> undevelopedTechnologyList = new List<TechnologyTemplate>();
    public List<TechnologyTemplate> developedTechnologyList = new List<TechnologyTemplate>();

    private void Awake()
    {
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
