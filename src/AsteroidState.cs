/// <summary>
/// Asteroid states Reset, Collided and Done, with Unknown as the zero default.
/// </summary>
public enum AsteroidState {
	Unknown,
    Reset,
    Collided,
    Done
}
