/*
 * A serializable layer entry with a display name, a depth and an ID that the constructor sets to a
 * fresh GUID.
 */
using System;
using UnityEngine;

namespace RalroRel {
	[System.Serializable]
	public struct DepthLayerData {
		[SerializeField]	public string Name;
		[SerializeField]	public float Depth;
		[SerializeField]	public string UniqueID;

		public DepthLayerData(string name, float depth) {
			this.Name	= name;
			this.Depth	= depth;
			this.UniqueID	= Guid.NewGuid().ToString();
		}
	}
}
