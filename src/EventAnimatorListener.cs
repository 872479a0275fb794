using UnityEngine;

/// <summary>
/// イベント用モデルのアニメーションイベントを、親の EventActor に伝える.
/// The handler names are the ones the animation clips call.
/// </summary>
[RequireComponent(typeof(UnityEngine.Animator))]
public class EventAnimatorListener : MonoBehaviour
{
	public enum EventAnimationType { EndAction, PlaySE, }

	private EventActor target;

	private void send(EventAnimationType eventType, string param)
	{
		// The model hangs under the actor's object.
		for (Transform t = transform; target == null && t != null; t = t.parent) {
			target = t.GetComponent<EventActor>();
		}
		if (target != null) {
			target.OnAnimationEvent(eventType, param);
		}
	}

	// アクションの終了
	protected void endActionEvent(string param)
	{
		send(EventAnimationType.EndAction, param);
	}

	// SEの再生
	protected void playSEEvent(string param)
	{
		send(EventAnimationType.PlaySE, param);
	}
}
