/*
 * Each time its animator state is entered, sets the "Idle Index" parameter to a random 0, 1 or 2.
 */
using UnityEngine;

public class CVIdleBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator != null)
        {
            animator.SetInteger("Idle Index", Random.Range(0, 3));
        }
    }
}
