/*
 * Renders one frame from a prefab camera into a small temporary texture and tells subscribed
 * callbacks whether depth looks inverted. The singleton is created lazily from a Resources prefab
 * named after the class, placed far above the origin turned half round, and kept across scene
 * loads. Callers subscribe with Add, start with Check and unsubscribe with Remove. Only the first
 * Check renders; later calls replay the stored result. Inverted means the bottom-left pixel read
 * back is not exactly red.
 */
using UnityEngine;

namespace RalroRel {
	public class DepthInvertedCheck : MonoBehaviour {
		private static DepthInvertedCheck	_Instance;
		private static bool					_Quit;

		public static DepthInvertedCheck Instance {
			get {
				// After quit this returns null instead of building a new instance during teardown,
				// so Add, Check and Remove then do nothing.
				if(!DepthInvertedCheck._Quit) {
					if(DepthInvertedCheck._Instance == null) {
						var _prefab						= Resources.Load<DepthInvertedCheck>(typeof(DepthInvertedCheck).Name);
						DepthInvertedCheck._Instance	= Instantiate(_prefab, Vector3.up * 1000.0f, Quaternion.Euler(Vector3.up * 180.0f)) as DepthInvertedCheck;
						DepthInvertedCheck._Instance.name	= typeof(DepthInvertedCheck).Name;
						DontDestroyOnLoad(DepthInvertedCheck._Instance);
					}
					return DepthInvertedCheck._Instance;
				}
				return null;
			}
		}

		private event System.Action<bool> OnComplete;

		private Camera Camera	{ get; set; }
		private bool IsInverted	{ get; set; }
		private DepthInvertedCheckState State	{ get; set; }
		private RenderTexture Target	{ get; set; }

		public static void Add(System.Action<bool> callback) {
			if(DepthInvertedCheck.Instance) {
				DepthInvertedCheck.Instance.OnComplete	+= callback;
			}
		}

		public static void Check() {
			if(DepthInvertedCheck.Instance) {
				DepthInvertedCheck.Instance.RunCheck();
			}
		}

		public static void Remove(System.Action<bool> callback) {
			if(DepthInvertedCheck.Instance) {
				DepthInvertedCheck.Instance.OnComplete	-= callback;
			}
		}

		void OnApplicationQuit() {
			DepthInvertedCheck._Quit	= true;
		}

		void OnPreRender() {
		}

		void OnPostRender() {
			this.EndCheck();
		}

		private void RunCheck() {
			if(this.State == DepthInvertedCheckState.Unknown) {
				this.BeginCheck();
			} else if(State == DepthInvertedCheckState.Complete) {
				this.CompleteCheck();
			}
		}

		private void BeginCheck() {
			this.State		= DepthInvertedCheckState.Begin;
			this.Target		= RenderTexture.GetTemporary(16, 16, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 1);
			this.Target.Create();
			RenderTexture.active	= this.Target;
			this.Camera				= this.GetComponent<Camera>();
			this.Camera.targetTexture	= this.Target;
			// The camera renders into the texture, and OnPostRender then calls EndCheck to read
			// the result.
			this.State		= DepthInvertedCheckState.Render;
			this.Camera.Render();
		}

		private void EndCheck() {
			this.State				= DepthInvertedCheckState.End;
			var _texture = new Texture2D(this.Target.width, this.Target.height, TextureFormat.ARGB32, false);
			_texture.anisoLevel		= 0;
			_texture.filterMode	= FilterMode.Point;
			_texture.ReadPixels(new Rect(0.0f, 0.0f, this.Target.width, this.Target.height), 0, 0);
			_texture.Apply();
			// ReadPixels copies from the active render texture set in BeginCheck, and the corner
			// pixel is compared for exact equality with red.
			this.IsInverted	= _texture.GetPixel(0, 0) != Color.red;
			Destroy(_texture);
			_texture		= null;
			this.Camera.targetTexture	= null;
			this.Camera					= null;
			RenderTexture.active		= null;
			RenderTexture.ReleaseTemporary(this.Target);
			this.Target				= null;
			this.CompleteCheck();
		}

		private void CompleteCheck() {
			this.State				= DepthInvertedCheckState.Complete;
			if(this.OnComplete != null) {
				this.OnComplete(this.IsInverted);
			}
		}
	}
}
