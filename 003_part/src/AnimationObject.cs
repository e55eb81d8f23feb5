/*
 * Holds the left-facing and right-facing animator controllers for one animation.
 * GetSpriteInvertMode tells the caller which facing, if any, has to be produced by mirroring the
 * sprite.
 */
#pragma warning disable 168, 219, 414
using System;
[Serializable]
public class AnimationObject {
	[Serializable]
	public enum SpriteInvertMode
	{
		NO = 0,
		RIGHT = 1,
		LEFT = 2,
	}
	
	public AnimationObject() {
	}
	
	
	/// <summary>
	/// Both controllers set gives NO. Only left set gives RIGHT, so the right facing is mirrored.
	/// Only right set gives LEFT. Neither set logs an error and falls back to NO.
	/// </summary>
	public virtual AnimationObject.SpriteInvertMode GetSpriteInvertMode() {
		AnimationObject.SpriteInvertMode mode = AnimationObject.SpriteInvertMode.NO;
		if (null != animationLeft && null != animationRight) {
			mode = AnimationObject.SpriteInvertMode.NO;
		}
		else {
			if (null != animationLeft && null == animationRight) {
				mode = AnimationObject.SpriteInvertMode.RIGHT;
			}
			else {
				if (null == animationLeft && null != animationRight) {
					mode = AnimationObject.SpriteInvertMode.LEFT;
				}
				else {
					UnityEngine.Debug.LogError("Animation Object: Missing both animations");
				}
			}
		}
		return mode;
	}
	
	public UnityEngine.RuntimeAnimatorController animationLeft;
	
	public UnityEngine.RuntimeAnimatorController animationRight;
}
