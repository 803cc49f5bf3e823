/*
 * Toy states: anchored, triggering, dragging, floating or hidden, with hit variants.
 */
namespace App.Game.Actions.Concrete.Toys {
    public enum ToyState {
        Anchored,
        AnchoredHit,
        Triggering,
		Dragging,
        Floating,
        FloatingHit,
		Hidden
    }
}
