/*
 * Disgust levels for a player, from None, the default, up to GonnaHurl.
 */
namespace App.Game.Players {
    public enum PlayerDisgust {
		None,
		Mild,
		GonnaHurl
	}
}
