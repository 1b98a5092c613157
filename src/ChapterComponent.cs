using UnityEngine;

/// <summary>
/// Names the chapter its object stands for.
/// </summary>
public class ChapterComponent : MonoBehaviour
{
	public string chapter;
}
