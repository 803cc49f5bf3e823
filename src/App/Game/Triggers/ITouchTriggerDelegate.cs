/*
 * Handlers called by TouchTrigger; OnTouchBegan returning true lets the trigger claim the touch
 * and receive its later phases.
 */
using PelneTra;

namespace App.Game.Triggers {

    public interface ITouchTriggerDelegate {
        bool OnTouchBegan(TouchTrigger trigger, Touch touch);
        void OnTouchMoved(TouchTrigger trigger, Touch touch);
        void OnTouchEnded(TouchTrigger trigger, Touch touch);
        void OnTouchCancelled(TouchTrigger trigger, Touch touch);
    }
}
