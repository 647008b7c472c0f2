/*
 * Cross-fades AnimatorController into AnimationToPlay over BlendTime when WatchedDestructable
 * raises OnDestruction.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Damage System/Destruction Animation Handler")]
public class DestructionAnimationHandler : MonoBehaviour
{
	public Destructable WatchedDestructable;
	public Animator AnimatorController;
	public string AnimationToPlay;

	public float BlendTime;



	// Use this for initialization
	void Start ()
	{
		if (WatchedDestructable != null)
		{
			WatchedDestructable.OnDestruction += new DestructionEventHandler(OnObjectKilled);
		}
	}

	void OnObjectKilled(Destructable source)
	{
		// this != null uses Unity's destroyed-object check, because the subscription made in Start
		// is never removed and can outlive this component.
		if (this != null && source == WatchedDestructable && AnimatorController != null)
		{
			AnimatorController.CrossFade(AnimationToPlay, BlendTime);
		}
	}
}
