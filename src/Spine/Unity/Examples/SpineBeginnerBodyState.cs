/*
 * Body states: Idle is explicitly 0, then Running 1 and Jumping 2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity.Examples
{
	public enum SpineBeginnerBodyState
	{
		Idle = 0,
		Running,
		Jumping
	}
}
