/*
 * Marks a child that a DepthLayer owns; DepthLayer's "Add Depth Offset To Children" command adds
 * it. It holds nothing of its own.
 */
using UnityEngine;

namespace RalroRel {
	public class DepthOffset : MonoBehaviour {
	}
}
