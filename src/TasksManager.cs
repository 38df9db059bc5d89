/*
 * Keeps a static registry of tasks grouped by group id, filled from a SmartFox response by
 * SetupTasks and updated by UpdateTaskProgress. Groups act as stages: a task is available only
 * when the group enumerated before its own is completed, and GetNextTasksGroupData follows the
 * same key order. Progress updates broadcast task-updated, task-completed and group-completed
 * messages through MessageSystem, and a group is rechecked for completion only when one of its
 * tasks reaches exactly its maximum.
 */
using System;
using System.Collections.Generic;

using SyvaNix.Common;

using Sfs2X.Entities.Data;
using System.Linq;

public class TaskData
{
    /// <summary>
    /// Stays -1 until set from the response.
    /// </summary>
    public int id = -1;
    public ETaskType type;

    /// <summary>
    /// A task counts as complete only when currentValue equals maxValue exactly.
    /// </summary>
    public int currentValue;
    public int maxValue;

    public int groupId;

    public EWeaponType weaponType;
}

public class TasksGroupData
{
    public int groupId;
    public bool isCompleted;

    public List<TaskData> tasks;

    /// <summary>
    /// Marks the group complete when no task differs from its maximum; an empty task list counts as
    /// complete. The group-completed message is sent on every call that finds the group complete,
    /// not just the first.
    /// </summary>
    public void CheckCompleteTasksGroup()
    {
        isCompleted = !tasks.Exists(t => t.currentValue != t.maxValue);
        if(isCompleted)
        {
            MessageSystem.SendValueMessage(new OnTasksGroupCompletedMessage() { taskGroupId = groupId });
        }
    }
}

public class TasksManager
{
    private static Dictionary<int, TasksGroupData> tasksGroups = new Dictionary<int, TasksGroupData>();

    public const int ExplodeBarrelsTaskId = 5;
    public const int EvacuateTaskId = 2;
    public const int KillZombiesTaskId = 1;

    public static Dictionary<int, TasksGroupData> TasksGroups
    {
        get { return tasksGroups; }
    }

    public static bool HasTasks
    {
        get { return tasksGroups != null && tasksGroups.Count > 0; }
    }

    /// <summary>
    /// Finds the task's group in dictionary key order and allows the task when that group comes
    /// first or the group enumerated before it is completed. With groups 1 and 2, a task in group 2
    /// becomes available only after group 1 is complete. Unknown ids return false.
    /// </summary>
    public static bool IsAvailableTask(int taskId)
    {
        if (tasksGroups != null && tasksGroups.Count > 0)
        {
            TasksGroupData prevTasksGroupData = null;

            var tgIds = tasksGroups.Keys.ToList();
            for (int i = 0; i < tgIds.Count; ++i)
            {
                TaskData taskData = tasksGroups[tgIds[i]].tasks.FirstOrDefault(t => t.id == taskId);

                if (taskData != null)
                    return prevTasksGroupData == null || prevTasksGroupData.isCompleted;

                prevTasksGroupData = tasksGroups[tgIds[i]];
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the group enumerated right after the given id, or null for the last group or an
    /// unknown id.
    /// </summary>
    public static TasksGroupData GetNextTasksGroupData(int tasksGroupDataId)
    {
        if (tasksGroups != null && tasksGroups.Count > 0)
        {
            var tgIds = tasksGroups.Keys.ToList();
            for (int i = 0; i < tgIds.Count; ++i)
            {
                if (tgIds[i] == tasksGroupDataId)
                    return (i + 1 < tgIds.Count) ? tasksGroups[tgIds[i + 1]] : null;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first task with that id across all groups, or null.
    /// </summary>
    public static TaskData GetTaskData(int taskId)
    {
        var tgIds = tasksGroups.Keys.ToList();
        for (int i = 0; i < tgIds.Count; ++i)
        {
            var taskData = tasksGroups[tgIds[i]].tasks.FirstOrDefault(t => t.id == taskId);
            if (taskData != null)
                return taskData;
        }

        return null;
    }

    /// <summary>
    /// Adds tasks to existing groups without clearing them, creating a group the first time its id
    /// appears. Entries lacking type or value are logged and skipped. Progress starts at 0, and
    /// weaponType keeps its default unless the entry supplies it.
    /// </summary>
    public static void SetupTasks(ISFSObject response)
    {
        if(response != null)
        {
            ISFSArray tasksListSFSArray = response.GetSFSArray("tasks");
            if(tasksListSFSArray != null)
            {
                foreach(SFSObject taskSFSObject in tasksListSFSArray)
                {
                    if(taskSFSObject.ContainsKey("type") && taskSFSObject.ContainsKey("value"))
                    {
                        TaskData taskData = new TaskData();
                        taskData.id = taskSFSObject.GetInt("id");
                        taskData.type = (ETaskType)taskSFSObject.GetInt("type");
                        taskData.groupId = taskSFSObject.GetInt("groupId");
                        taskData.currentValue = 0;
                        taskData.maxValue = taskSFSObject.GetInt("value");

                        if (taskSFSObject.ContainsKey("weaponType"))
                        {
                            taskData.weaponType = (EWeaponType)taskSFSObject.GetInt("weaponType");
                        }


                        if (!tasksGroups.ContainsKey(taskData.groupId))
                        {
                            TasksGroupData tasksGroupData = new TasksGroupData();
                            tasksGroupData.groupId = taskData.groupId;
                            tasksGroupData.isCompleted = false;
                            tasksGroupData.tasks = new List<TaskData>();
                            tasksGroups[taskData.groupId] = tasksGroupData;
                        }

                        tasksGroups[taskData.groupId].tasks.Add(taskData);
                    }
                    else
                        LogWraper.LogError(string.Format("ERROR: TasksManager: SetupTasks: taskSFSObject does not contain `{0}` or `{1}`!", "type", "value"));
                }
            }
            else
                LogWraper.LogError("ERROR: TasksManager: SetupTasks: tasksListSFSArray is NULL!");
        }
        else
            LogWraper.LogError("ERROR: TasksManager: SetupTasks: response is NULL!");
    }

    /// <summary>
    /// Sets the value on the matching task. Reaching maxValue exactly sends the task-completed
    /// message, rechecks the group and returns without a task-updated message; any other value
    /// sends the task-updated message and ends the search.
    /// </summary>
    public static void UpdateTaskProgress(int tId, int currentValue)
    {
        if (tasksGroups != null && tasksGroups.Count > 0)
        {
            var tgIds = tasksGroups.Keys.ToList();
            for (int i = 0; i < tgIds.Count; i++)
            {
                TasksGroupData tasksGroupData = tasksGroups[tgIds[i]];
                if (tasksGroupData.tasks != null && tasksGroupData.tasks.Count > 0)
                {
                    bool needbreak = false;
                    for (int j = 0; j < tasksGroupData.tasks.Count; j++)
                    {
                        if (tasksGroupData.tasks[j].id == tId)
                        {
                            tasksGroupData.tasks[j].currentValue = currentValue;
                            if (tasksGroupData.tasks[j].currentValue == tasksGroupData.tasks[j].maxValue)
                            {
                                MessageSystem.SendValueMessage(new OnTaskCompletedMessage() { taskId = tId });
                                tasksGroupData.CheckCompleteTasksGroup();
                                return;
                            }
                            else
                            {
                                needbreak = true;
                                break;
                            }
                        }
                    }

                    MessageSystem.SendValueMessage(new OnTaskUpdatedMessage() { taskId = tId, currentValue = currentValue });
                    if (needbreak)
                        break;
                }
            }
        }
    }
}
