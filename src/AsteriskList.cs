/*
 * On start, colours one texture per star of the current chapter. Each gets the enabled or disabled
 * texture, starts at _startColor and fades over one second to the matching colour.
 */
using UnityEngine;

public class AsteriskList : MonoBehaviour 
{
	public UITexture[] _asterisks;
	public Texture2D _asteriskEnable;
	public Texture2D _asteriskDisable;
	public Color _startColor;
	public Color _colorEnable;
	public Color _colorDisable;
	public float _delayBetweenAstersiks = 0.2f;

	// Use this for initialization
	void Start ()
	{
		if (_asterisks != null && LevelsManager.Instance.CurrentChapter != null)
		{
			for (int i = 0; i < _asterisks.Length; i++)
			{
		
				// Star numbers start at 1, so _asterisks[0] shows star 1.
				if (Savegame.Instance.IsCollectedStar(LevelsManager.Instance.CurrentChapter._name, i + 1))
				{
					_asterisks [i].mainTexture = _asteriskEnable;
					_asterisks [i].color = _startColor;
					_asterisks [i].MarkAsChanged();
					TweenColor.Begin(_asterisks [i].gameObject, 1.0f, _colorEnable);
				}
				else
				{
					_asterisks [i].mainTexture = _asteriskDisable;
					_asterisks [i].color = _startColor;
					_asterisks [i].MarkAsChanged();
					TweenColor.Begin(_asterisks [i].gameObject, 1.0f, _colorDisable);
				}
			}
		}
	}
}
