/*
 * Exposes keeper animation entry points that take an animation name or a side (left, center or
 * right), along with six defense animation name constants for the top and bottom rows at left,
 * center and right.
 */
using UnityEngine;

namespace AldeTra
{
    public class KeeperView : MonoBehaviour
    {
		public const string ANIM_DEFENSE_TOP_CENTER = "";
		public const string ANIM_DEFENSE_TOP_LEFT = "";
		public const string ANIM_DEFENSE_TOP_RIGHT = "";
		public const string ANIM_DEFENSE_BOTTOM_CENTER = "";
		public const string ANIM_DEFENSE_BOTTOM_LEFT = "";
		public const string ANIM_DEFENSE_BOTTOM_RIGHT = "";

		public void PlayAnim(string animName)
		{
		}

		public void PlayAnimBySide(string side)
		{
			switch (side)
			{
				case "left": break;
				case "center": break;
				case "right": break;
			}
		}

		public void PlayIdle()
		{
		}
    }
}
