/*
 * On click, loads the 10_COMICSANS chapter after posting the current level's death count when
 * statistics exist. It loads straight away when no chapter is current or the current one is
 * VALLEY, and otherwise only after the player confirms a popup.
 */
using UnityEngine;

public class AchieveButton : MonoBehaviour
{
    void OnClick()
    {
        if (LevelsManager.Instance.CurrentChapter == null || LevelsManager.Instance.CurrentChapter._name == "VALLEY")
        {
            ConfirmChangeChapter();
        }
        else
        {
            ConfirmationPopup.AskConfirmation(
				"ChangeChapterPopupTitle", "ChangeChapterPopupContent",
                new ConfirmationPopup.OnConfirmHandler(ConfirmChangeChapter),
                null);
        }
    }

    private void ConfirmChangeChapter()
    {
		StatisticsManager.LevelStatistics levelStats = StatisticsManager.Instance.currentLevelStatistics;
		if(levelStats != null)
		{
			LumosEvents.Post("TR_Abort_NbDeaths", levelStats._deathCount);
		}
		LevelsManager.Instance.LoadChapter("10_COMICSANS");
    }
}
