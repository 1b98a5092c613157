/// <summary>
/// GameStateManager's state. It starts in InGame, pauses only from it and comes back to it.
/// Normal is the same state seen from the input: gameplay input is live while playing.
/// </summary>
public enum GameState
{
	InGame,
	Normal = InGame,
	Pause,
	InGameCinematic
}
