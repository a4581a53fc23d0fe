/*
 * Builds a numbered task list from strings, one TaskItem per entry, and marks entries done by
 * zero-based position; SetTaskList clears the old rows and list before adding.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class TaskList : MonoBehaviour
    {
        [SerializeField] private Transform tasksContainer;
        [SerializeField] private TaskItem taskItemPrefab;
        
        private readonly List<TaskItem> _taskItems = new();
        
        public void ShowTaskList()
        {
            gameObject.SetActive(true);
        }
        
        public void HideTaskList()
        {
            gameObject.SetActive(false);
        }
        
        private void AddTask(string text)
        {
            TaskItem item = Instantiate(taskItemPrefab, tasksContainer);
            _taskItems.Add(item);
            // The new item is last in the list, so its label number equals the item count, and the
            // first task reads 1.
            int index = _taskItems.IndexOf(item);
            item.SetInfo(index + 1, text);
        }

        public void SetTaskList(List<string> tasks)
        {
            ClearTasks();
            foreach (string task in tasks)
            {
                AddTask(task);
            }
        }

        public void MarkTaskAsCompleted(int index)
        {
            // The index is zero-based while labels start at 1, so index 0 strikes the line
            // numbered 1; an index outside the list throws.
            _taskItems[index].MarkCompleted();
        }

        public void ClearTasks()
        {
            foreach (Transform taskTransform in tasksContainer)
            {
                Destroy(taskTransform.gameObject);
            }
            _taskItems.Clear();
        }
    }
}
