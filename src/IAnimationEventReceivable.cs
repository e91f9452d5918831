/*
 * Declares animation event kinds and one callback through which implementers receive each of them.
 */
using UnityEngine;

public enum AnimationEventType
{
	Attack,
	AttackEnd,
	DieEnd,
	EffectEnd,
	AttackReadyEnd,
	PushEnd,
	SkillDo,
	SkillEnd
}

public interface IAnimationEventReceivable
{
	void OnAnimationEventReceive(AnimationEventType eventType);
}
