/*
 * Fills the game screen's target panel: Setup shows the level's target score and one icon view per
 * task, hiding spare views, then UpdateValues refreshes each task's remaining count and
 * completion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level target on the game screen: the likes to reach and one view per task.
/// </summary>
public class GameTargetPanelView : MonoBehaviour
{
    public Text targetLikesText;
    public TaskIconsConfig iconsConfig;
    public List<TaskStateView> taskViews;

    public void Setup(Game game)
    {
        targetLikesText.text = game.currentLevel.GetTargetScore().ToString();
        List<LevelTask> tasks = game.Progress.Tasks;
        for (int i = 0; i < taskViews.Count; i++)
        {
            // Views beyond the task count are hidden; tasks beyond the view count get no view.
            bool used = i < tasks.Count;
            taskViews[i].gameObject.SetActive(used);
            if (used)
            {
                LevelTaskConfig config = tasks[i].Config;
                // A task that ignores type or colour asks the icon config for Default or AnyColor
                // instead.
                BallType ballType = config.checkType ? config.ballType : BallType.Default;
                BallColor ballColor = config.checkColor ? config.ballColor : BallColor.AnyColor;
                taskViews[i].Setup(iconsConfig.GetSpriteByType(ballType, ballColor));
            }
        }
        UpdateValues(tasks);
    }

    public void UpdateValues(List<LevelTask> tasks)
    {
        for (int i = 0; i < tasks.Count && i < taskViews.Count; i++)
        {
            taskViews[i].UpdateValues(tasks[i].CountLeft, tasks[i].IsCompleted);
        }
    }
}
