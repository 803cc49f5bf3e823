/*
 * Makes an object touchable by registering with the TouchDispatcher singleton while enabled. It
 * claims a touch when the touch begins over the object's box or sphere collider and the delegate
 * accepts it, then forwards only that touch's move, end and cancel. At most one touch is held at a
 * time, and ending or cancelling releases it. Hit tests use the camera of the GameController,
 * which is found by searching parents and then cached.
 */
using UnityEngine;
using PelneTra;
using App.Game.Cameras;
using Touch = PelneTra.Touch;

namespace App.Game.Triggers {

    public class TouchTrigger : MonoBehaviour, ISingleTouchObserver {
        #region Fields
        [SerializeField]
        private int _priority = 0;
        [SerializeField]
        private bool _swallowsTouches = true;
        [System.NonSerialized]
        private GameController m_GameController = null;
        #endregion
        #region Properties
        public ITouchTriggerDelegate Delegate { get; set; }
        public GameController GameController { get { m_GameController = m_GameController ?? GetComponentInParent<GameController>(); return m_GameController; } }
        public bool IsTouching { get { return Touch != null; } }
        public int Priority { get { return _priority; } set { _priority = value; } }
        public bool SwallowTouches { get { return _swallowsTouches; } set { _swallowsTouches = value; } }
        public Touch Touch { get; protected set; }
        #endregion
        #region ISingleTouchObserver
        public bool OnTouchBegan(Touch touch) {
            // A second touch is ignored while one is held; if the delegate returns false, Touch
            // stays unset and this method returns false.
            if (Touch == null && HitTest(touch) && Delegate != null && Delegate.OnTouchBegan(this, touch)) {
                Touch = touch;
                return true;
            }
            return false;
        }
        public void OnTouchMoved(Touch touch) {
            if (Touch == touch && Delegate != null) Delegate.OnTouchMoved(this, touch);
        }
        public void OnTouchEnded(Touch touch) {
            if (Touch == touch) {
                if (Delegate != null) Delegate.OnTouchEnded(this, touch);
                // Touch is cleared after the delegate call, so the delegate still sees IsTouching
                // as true while it handles the end.
                Touch = null;
            }
        }
        public void OnTouchCancelled(Touch touch) {
            if (Touch == touch) {
                if (Delegate != null) Delegate.OnTouchCancelled(this, touch);
                Touch = null;
            }
        }
        #endregion
        #region MonoBehaviour
        protected void OnEnable() {
            // Registration is skipped when no dispatcher exists, and this class does not retry it
            // until the next enable.
            if (TouchDispatcher.Instance) TouchDispatcher.Instance.Add(this, Priority, SwallowTouches);
        }
        protected void OnDisable() {
            if (TouchDispatcher.Instance) TouchDispatcher.Instance.Remove(this);
        }
        #endregion
        #region Functions
        public bool HitTest(Touch touch) {
            var camera = GameController.CameraController.GetComponent<Camera>();
            var box = Game.HitTest(GetComponentInChildren<BoxCollider>(), camera, touch.Position);
            var sphere = Game.HitTest(GetComponentInChildren<SphereCollider>(), camera, touch.Position);
            // Both tests always run; the result is true if the touch hits either the first box or
            // the first sphere collider found on this object or its children.
            return box || sphere;
        }
        public bool IsPlayer(Collider collider) {
            return collider.tag == "Player";
        }
        #endregion
    }
}
