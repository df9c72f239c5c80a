/*
 * Skill that charges a jump while it is pressed, then moves the character along the aim direction
 * in jumpInterval equal steps and leaves a networked shadow at each step.
 */
using UnityEngine;
using Photon.Pun;
using System.Collections;

public class WarpDrive : SkillTemplate
{
    public float jumpDistance;
    public int jumpInterval;

    public override void Start()
    {
        base.Start();
    }
    public override void Update()
    {
        base.Update();

        if (isPress == true)
        {
            // The distance grows by level units per second, so level 2 held for 1.5 seconds gives
            // 3.
            jumpDistance += Time.deltaTime * level;
        }
    }
    public override void OnPointerDownSkill()
    {
        base.OnPointerDownSkill();
        jumpDistance = 0;
    }

    public override void OnPointerUpSkill()
    {
        base.OnPointerUpSkill();
    }
    public override void UseSkill()
    {
        StartCoroutine(CreateShadow(0.1f));
    }

    IEnumerator CreateShadow(float time)
    {
        for (int a = 0; a < jumpInterval; a++)
        {
            // The shadow is spawned before the step, so it marks the position being left; a jump
            // of 3 units over 3 steps moves 1 unit per step, 0.1 seconds apart.
            MonoBehaviourPun tempMonoBehaviourPun = PhotonNetwork.Instantiate("WarpShadow", selfPlayerController.selfCharacterController.transform.position, Quaternion.identity).GetComponent<WarpShadowController>();
            selfPlayerController.selfCharacterController.transform.position += selfPlayerController.selfCharacterController.attackDirectionObject.transform.right * jumpDistance / jumpInterval;
            // Sending the owner and the sprite name lets every client's shadow find its player and
            // copy the character's look.
            Tool.RpcUploadInfo(tempMonoBehaviourPun.photonView, "RpcCharacterChange", "SelfPlayer", selfPlayerController.selfPlayer);
            Tool.RpcUploadInfo(tempMonoBehaviourPun.photonView, "RpcCharacterChange", "SpriteName", selfPlayerController.selfCharacterController.GetComponent<SpriteRenderer>().sprite.name);
            yield return new WaitForSeconds(time);
        }
    }
}
