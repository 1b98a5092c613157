using UnityEngine;

/// <summary>
/// Offline achievement kept in the "social" file: the same in-memory achievement as Steam's, whose
/// properties all have setters, so XmlSerializer writes and reads it back.
/// </summary>
public class TypeRiderAchievement : SteamAchievement {
}
