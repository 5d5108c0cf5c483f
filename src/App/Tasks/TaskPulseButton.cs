/*
 * Pulses the task menu button through its YoYoEffect while a completed task's reward is untaken,
 * and opens the task list when clicked.
 */
using Mafia.App.Dialogs;
using Mafia.Library;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Tasks
{
    public class TaskPulseButton : MonoBehaviour
    {
        private YoYoEffect _yoYoEffect;

        private void Start()
        {
            _yoYoEffect = GetComponent<YoYoEffect>();
            // TaskController must already be enabled here, so that its task list is loaded.
            _yoYoEffect.enabled = FindObjectOfType<TaskController>().HasNotTakenTasks();
            GetComponent<Button>().onClick.AddListener(ShowTasksDialog);
        }

        private void OnEnable()
        {
            Messenger.AddListener("MessageKeys_task_completed", OnTaskCompleted);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessageKeys_task_completed", OnTaskCompleted);
        }

        private void OnTaskCompleted()
        {
            // Any task completion turns the pulse on; only the dialog callback turns it off.
            _yoYoEffect.enabled = true;
        }

        private void ShowTasksDialog()
        {
            FindObjectOfType<MafiaDialogsContainer>().ShowTasksListDialog(dialog =>
            {
                _yoYoEffect.enabled = FindObjectOfType<TaskController>().HasNotTakenTasks();
            });
        }
    }
}
