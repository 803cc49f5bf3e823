/*
 * Holds the ordered layer list that DepthLayer indexes into. If there is no list, Layers creates
 * one with a blank entry and "Layer 1", both at depth 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalroRel {
	public class DepthLayerManager : MonoBehaviour {
		[SerializeField]	protected List<DepthLayerData> m_Layers;

		[SerializeField]
		public List<DepthLayerData> Layers {
			get {
				if(this.m_Layers == null) {
					this.m_Layers	= new List<DepthLayerData>();
					this.m_Layers.Add(new DepthLayerData(" ", 0.0f));
					this.m_Layers.Add(new DepthLayerData("Layer 1", 0.0f));
				}
				return this.m_Layers;
			}
		}
	}
}
