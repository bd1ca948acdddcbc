/*
 * Shows a task's icon together with either its remaining count or, once the task is completed, a
 * checkmark; the count text is still updated while hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskStateView : MonoBehaviour {
    public Image iconImage;
    public Text countText;
    public Image checkmark;

    public void Setup(Sprite icon)
    {
        iconImage.sprite = icon;
    }

    public void UpdateValues(int countLeft, bool isCompleted)
    {
        checkmark.enabled = isCompleted;
        countText.enabled = !isCompleted;
        countText.text = countLeft.ToString();
    }
}
