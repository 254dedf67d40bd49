/*
 * When its animator state is exited, finds a LobbyModel on the animator's object or on one of its
 * parents and calls OnSkillAnimationEnd; if there is none, it does nothing.
 */
using UnityEngine;

public class VehicleModelBehaviour : StateMachineBehaviour
{
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		GameObject go =	animator.gameObject;
		if(go == null)
			return;
		
		LobbyModel lm = go.GetComponentInParent<LobbyModel>();
		if(lm == null)
			return;
		
		lm.OnSkillAnimationEnd();
	}
}
