/*
 * Receives single touches from the TouchDispatcher. Returning true from OnTouchBegan claims the
 * touch, and only a claimed touch is followed by its moved, ended or cancelled call.
 */
namespace PelneTra {
	public interface ISingleTouchObserver {
		bool OnTouchBegan(Touch touch);
		void OnTouchMoved(Touch touch);
		void OnTouchEnded(Touch touch);
		void OnTouchCancelled(Touch touch);
	}
}
