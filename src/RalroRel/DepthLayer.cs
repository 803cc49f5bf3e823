/*
 * Marks a transform as a depth layer, matched by UniqueID against the scene's DepthLayerManager.
 * The context-menu commands change only the descendants this layer owns: those with no DepthLayer
 * of their own whose nearest DepthLayer ancestor is this one.
 */
using UnityEngine;

namespace RalroRel {
	public class DepthLayer : MonoBehaviour {
		[SerializeField]	public int LayerIndex;
		[SerializeField]	public string UniqueID;

		public Transform[] Children {
			get {
				// Includes this object's own transform, which the ownership test skips because it
				// carries a DepthLayer.
				return this.transform.GetComponentsInChildren<Transform>();
			}
		}

		private DepthLayerManager	m_DepthLayerManager;
		private DepthLayerManager DepthLayerManager {
			get {
				// Caches the first manager found and searches again only while the cache is null.
				this.m_DepthLayerManager	= this.m_DepthLayerManager == null ? GameObject.FindObjectOfType<DepthLayerManager>() : this.m_DepthLayerManager;
				return this.m_DepthLayerManager;
			}
		}

		[ContextMenu("Sync Children")]
		private void SyncChildren() {
			foreach(var _child in this.Children) {
				var _dl	= _child.GetComponent<DepthLayer>();
				var _dlp	= _child.GetComponentInParent<DepthLayer>() ;
				if(_dl == null && _dlp == this) {
					var _localPos	= _child.localPosition;
					var _localZero	= new Vector3(_localPos.x, _localPos.y, 0.0f);
					_child.localPosition	= _localZero;
				}
			}
		}

		[ContextMenu("Add Depth Offset To Children")]
		private void AddDepthOffsetToChildren() {
			foreach(var _child in this.Children) {
				var _dl	= _child.GetComponent<DepthLayer>();
				var _dlp	= _child.GetComponentInParent<DepthLayer>() ;
				if(_dl == null && _dlp == this) {
					_child.gameObject.AddComponent<DepthOffset>();
				}
			}
		}

		public void ResetIndex() {
			var _unknown	= true;
			for(var _i = 0; _i < this.DepthLayerManager.Layers.Count; _i++) {
				var _d	= this.DepthLayerManager.Layers[_i];
				if(_d.UniqueID == this.UniqueID) {
					this.LayerIndex	= _i;
					_unknown		= false;
					break;
				}
			}
			// An ID that is not in the list falls back to the first layer, at index 0.
			if(_unknown) {
				this.UniqueID	= this.DepthLayerManager.Layers[0].UniqueID;
				this.LayerIndex	= 0;
			}
		}
	}
}
