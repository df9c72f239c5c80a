/*
 * Animator state behaviour that calls named methods on the Animator's GameObject when a state is
 * entered, on each update while in it, and when it is left, using string lists set per state in
 * the editor.
 */
using UnityEngine;

public class OnStateCallBack : StateMachineBehaviour
{
    public string[] stateEnterEvent;
    public string[] stateUpdateEvent;
    public string[] stateExitEvent;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < stateEnterEvent.Length; i++)
        {
            // SendMessage finds methods by name on the components of that GameObject, so each
            // entry must match a method name exactly.
            animator.SendMessage(stateEnterEvent[i]);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < stateUpdateEvent.Length; i++)
        {
            animator.SendMessage(stateUpdateEvent[i]);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < stateExitEvent.Length; i++)
        {
            animator.SendMessage(stateExitEvent[i]);
        }
    }
}
