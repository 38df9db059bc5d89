/*
 * Builds one task cell per task from grouped task data and keeps those cells in step with task
 * messages. Awake attaches three MessageSystem listeners and OnDestroy detaches them, so messages
 * reach the widget only while it exists. Setup clones grid children to match the total task count,
 * binds each to a TaskData and records it by task id in tasksControllers. The update, complete and
 * group-completed handlers all find cells through that dictionary, so messages for ids Setup never
 * bound are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SyvaNix.Common;

public class UITasksWidget : CachedMonoBehaviour
{
    [SerializeField]
    protected UIGridExt tasksGrid;

    [SerializeField]
    protected GameObject taskUIPrefab;

    [SerializeField]
    protected List<ETaskType> tasksOrder = new List<ETaskType>();

    /// <summary>
    /// Task id to its cell. Each Setup call replaces the whole dictionary, so cells bound by an
    /// earlier Setup stop receiving updates.
    /// </summary>
    private Dictionary<int, TaskUIController> tasksControllers = new Dictionary<int, TaskUIController>();

    private void Awake()
    {
        SetupAllEventsListener();
    }

    private void OnDestroy()
    {
        RemoveAllEventsListener();
    }

    private void SetupAllEventsListener()
    {
        MessageSystem.AttachListener<OnTaskUpdatedMessage>(OnTaskUpdated);
        MessageSystem.AttachListener<OnTaskCompletedMessage>(OnTaskCompleted);
        MessageSystem.AttachListener<OnTasksGroupCompletedMessage>(OnTasksGroupCompleted);
    }

    private void RemoveAllEventsListener()
    {
        MessageSystem.DetachListener<OnTaskUpdatedMessage>(OnTaskUpdated);
        MessageSystem.DetachListener<OnTaskCompletedMessage>(OnTaskCompleted);
        MessageSystem.DetachListener<OnTasksGroupCompletedMessage>(OnTasksGroupCompleted);
    }

    public void Setup(Dictionary<int, TasksGroupData> tasksGroupsData)
    {
        // Null or empty input returns before anything is cleared, leaving the grid and existing
        // controllers as they were.
        if(tasksGroupsData == null || tasksGroupsData.Count == 0)
        {
            return;
        }

        List<int> groupsIds = tasksGroupsData.Keys.ToList();
        int tasksCount = 0;
        // Sums tasks over all groups to get how many cells to clone; a group with a null task list
        // adds nothing.
        for(int i = 0; i < groupsIds.Count; i++)
        {
            if (tasksGroupsData[groupsIds[i]].tasks != null)
            {
                tasksCount += tasksGroupsData[groupsIds[i]].tasks.Count;
            }
        }

        // Ensures the grid has at least one child before CloneChildrens is asked for tasksCount
        // instances.
        if (tasksGrid.transform.childCount == 0)
        {
            tasksGrid.AddCell(taskUIPrefab, true);
        }

        List<GameObject> instances = UIManager.CloneChildrens(tasksGrid.transform, tasksCount);

        // counter is the index in instances where the current group's cells begin. With groups of
        // 3 and 2 tasks, the first uses instances 0 to 2 and the second 3 to 4.
        int counter = 0;
        tasksControllers = new Dictionary<int, TaskUIController>();
        for (int i = 0; i < groupsIds.Count; i++)
        {
            if (tasksGroupsData[groupsIds[i]].tasks == null || tasksGroupsData[groupsIds[i]].tasks.Count == 0)
            {
                continue;
            }

            // Sorting a copy leaves the group's own task list in its original order.
            List<TaskData> tasksData = new List<TaskData>(tasksGroupsData[groupsIds[i]].tasks);

            if (tasksOrder != null && tasksOrder.Count > 0)
            {
                // Tasks with the same groupId sort by where their type sits in tasksOrder; a type
                // not in the list gets IndexOf -1 and sorts first. With tasksOrder [A, B], a B
                // task (1) follows an A task (0). List.Sort is unstable, so tasks of equal rank
                // may swap.
                tasksData.Sort((TaskData x, TaskData y) =>
                {
                    if (x.groupId == y.groupId)
                    {
                        return tasksOrder.IndexOf(x.type).CompareTo(tasksOrder.IndexOf(y.type));
                    }
                    return x.groupId.CompareTo(y.groupId);
                });
            }

            // The bound on instances means that if cloning yielded fewer objects than tasks, the
            // extra tasks get no cell.
            for (int j = 0; j < tasksData.Count && j + counter < instances.Count; j++)
            {
                GameObject instance = instances[j + counter];
                TaskUIController taskUIController = instance.GetComponent<TaskUIController>();
                // A clone without TaskUIController is logged and skipped, and its task id is not
                // registered.
                if (taskUIController == null)
                {
                    LogWraper.LogError("ERROR: UITasksWidget: Setup: taskUIController is NULL!");
                    continue;
                }
                TaskData taskData = tasksData[j];
                taskUIController.Setup(taskData);
                // A maxValue of zero, or progress already at max, shows the task completed from
                // the start with false passed, whereas completion from a message passes true.
                if (taskData.maxValue == 0 || taskData.currentValue == taskData.maxValue)
                {
                    taskUIController.CompleteTask(false);
                }
                // Indexer assignment, so a duplicate task id keeps the last cell bound to it.
                tasksControllers[taskData.id] = taskUIController;
            }
            counter += tasksData.Count;
        }

        // The grid is laid out once, after every cell is bound.
        tasksGrid.Reposition();
    }

    /// <summary>
    /// Returns the id's 1-based position in the dictionary's key enumeration, or 0 for an unknown
    /// id. If keys enumerate as 7, 3, 9, GetTaskIndex(3) is 2.
    /// </summary>
    public int GetTaskIndex(int taskId)
    {
        if (!tasksControllers.ContainsKey(taskId))
        {
            return 0;
        }

        return tasksControllers.Keys.ToList().IndexOf(taskId) + 1;
    }

    /// <summary>
    /// Unknown ids and null cells are ignored. Progress is updated first, then the description is
    /// set from the same value.
    /// </summary>
    private void UpdateWithData(int taskId, int currentValue)
    {
        if (tasksControllers.ContainsKey(taskId))
        {
            TaskUIController taskUIController = tasksControllers[taskId];
            if (taskUIController != null)
            {
                taskUIController.UpdateTaskProgress(currentValue, true);
                taskUIController.SetupTaskDescription(currentValue);
            }
        }
    }

    /// <summary>
    /// Passes true, unlike the completion Setup applies for tasks that are already finished, which
    /// passes false.
    /// </summary>
    private void CompleteTask(int taskId)
    {
        if (!tasksControllers.ContainsKey(taskId) || tasksControllers[taskId] == null)
        {
            return;
        }
        tasksControllers[taskId].CompleteTask(true);

    }

    private void OnTaskUpdated(OnTaskUpdatedMessage message)
    {
        UpdateWithData(message.taskId, message.currentValue);
    }

    private void OnTaskCompleted(OnTaskCompletedMessage message)
    {
        CompleteTask(message.taskId);
    }

    /// <summary>
    /// Looks up the group following the completed one and unlocks its tasks' cells in a stagger of
    /// 0.15 per list index, so the third task (i = 2) gets 0.3.
    /// </summary>
    private void OnTasksGroupCompleted(OnTasksGroupCompletedMessage message)
    {
        TasksGroupData nextTasksGroupData = TasksManager.GetNextTasksGroupData(message.taskGroupId);
        if (nextTasksGroupData != null)
        {
            for (int i = 0; i < nextTasksGroupData.tasks.Count; i++)
            {
                // Tasks without a cell are skipped but still use up their index, so each delay
                // follows the task's list position.
                if (!tasksControllers.ContainsKey(nextTasksGroupData.tasks[i].id))
                {
                    continue;
                }
                tasksControllers[nextTasksGroupData.tasks[i].id].UnlockCell(true, i * 0.15f);
            }
        }
    }
}
