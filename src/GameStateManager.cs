/// <summary>
/// The state of a run: the player's fish, 100 when a run starts.
/// </summary>
public static class GameStateManager {
	public static int Fish = 100;
}
