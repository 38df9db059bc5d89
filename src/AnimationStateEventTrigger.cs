using UnityEngine;

/// <summary>
/// Forwards animator state enter/exit as SendMessage calls on the animator's GameObject, so any
/// component there with a matching method name receives the event.
/// </summary>
public class AnimationStateEventTrigger : StateMachineBehaviour {
    public string onStateEnter = string.Empty;
    public string onStateExit = string.Empty;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // An empty name means no event is sent for this edge of the state.
        if (!string.IsNullOrEmpty(onStateEnter)) {
            animator.SendMessage(onStateEnter);
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (!string.IsNullOrEmpty(onStateExit)) {
            animator.SendMessage(onStateExit);
        }
    }
}
