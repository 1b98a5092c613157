using UnityEngine;

[RequireComponent (typeof (UILabel))]
public class CollectiblePageLabel : BookContent
{
	private LevelsManager.ChapterInfo _chapterInfo;
	private UILabel _label;

	private void Start () 
	{
		_label = GetComponent<UILabel>();
		_chapterInfo = _chapter.chapterInfo;
		
		GameStateManager.OnPause += HandleOnPause;
		
		UpdateText();
	}
	
	private void OnDestroy()
	{
		GameStateManager.OnPause -= HandleOnPause;
	}
	
	private void HandleOnPause (PauseAccessType pauseAccessType)
	{
		UpdateText();
	}
	
	private void UpdateText()
	{
		_label.text = CreateCollectibleText( _chapterInfo );
	}
	
	public static string CreateCollectibleText(LevelsManager.ChapterInfo chapter)
	{
		string txt = string.Empty;
		// vrai si le level est le current level
		// on sera obligé de recalculer les ennemis obtenus tant que le niveau n'est pas fini donc faire gaffe
		bool isInLevel = LevelsManager.Instance.CurrentChapter == chapter;
		string srcText  = chapter._collectibleText;
		int nbSpaces = chapter._spacesCollectibles;
		
		// Index 0 of the source text is skipped, so collectible i maps to character i; breaks go
		// after items 5, 11, 16 and 22.
		for (int i = 1; i < srcText.Length; i++)
		{
			// A coin counts as shown if it is saved, or caught in the chapter currently being
			// played.
			if (Savegame.Instance.IsCollectedCoin(chapter._name, i) || (isInLevel && StaticCollecter.IsCaught(i)))
				txt += srcText[i];
			else
				txt += ".";
			for (int s = 0; s < nbSpaces; s++)
				txt += " ";
			if (i == 5 || i == 11 || i == 16 || i == 22)
				txt += "\n";
		}
		
		return txt;
	}
}
