using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Root of the offline platform's "social" XML file: the achievements reported so far.
/// </summary>
[XmlRoot("AchievementData")]
public class AchievementData
{
	public List<TypeRiderAchievement> _achievementsUnlock;

	public AchievementData()
	{
		_achievementsUnlock = new List<TypeRiderAchievement>();
	}
}
