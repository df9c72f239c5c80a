/*
 * Skill that spawns and tags its networked exploring circle at Start, sizes it by level and
 * triggers its animation when used.
 */
using Photon.Pun;
using UnityEngine;

public class WideExplore : SkillTemplate
{
    public override void Start()
    {
        base.Start();
        skillEntity = PhotonNetwork.Instantiate("WideExploreCircle", Vector3.zero, Quaternion.identity).GetComponent<SkillEntity>();
        Tool.RpcUploadInfo(skillEntity.photonView, "RpcSkillEntityChange", "SelfPlayer", selfPlayerController.selfPlayer);
        // The scale factor is 1 + (level - 1) * 0.5, so level 1 keeps the size and level 3 doubles
        // it.
        skillEntity.transform.localScale *= (1 + (level - 1) * 0.5f);
    }

    public override void UseSkill()
    {
        skillEntity.GetComponent<Animator>().SetTrigger("WideExploreStart");
    }
}
