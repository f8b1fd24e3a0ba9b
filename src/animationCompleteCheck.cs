/*
 * Animator state behaviour that sets the "stateDone" bool to false when its state is entered and
 * to true when it is left.
 */
using UnityEngine;

public class animationCompleteCheck : StateMachineBehaviour
{
    

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("stateDone", false);
    }

    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("stateDone", true);
    }

    
    
    
}
