/// <summary>
/// What opened the pause: GameStateManager.PauseGame passes it to the OnPause listeners, which
/// show the shelf, a chapter's book, a content page, the controls or the end screen from it.
/// </summary>
public enum PauseAccessType
{
	PauseButton,
	AccessChapter,
	ContentUnlocked,
	ChangeControl,
	EndScreen,
	TOGGLE
}
