/*
 * Feeds hand-built server data to the match's readers and checks what they decode. The data covers
 * snapshot records from a BitBufferReader bit stream, mission tasks from SFSObject responses into
 * TasksManager and the UITasksWidget rows, and weapon static config from an SFSObject. Bits writes
 * values bit by bit, so a stream can start a record at any alignment, and Task and TasksResponse
 * build responses that can leave fields out. TasksManager keeps its groups in static state, so
 * each task test clears TasksGroups before calling SetupTasks. The row helpers find a row's
 * children by name to read its text, lock, strike line and progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sfs2X.Entities.Data;
using SyvaNix.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The game server's data as the match reads it: snapshot bit streams, missions, weapon static config.
    public class MatchDataTests : EngineTest
    {
        /// <summary>
        /// Matches instance fields whether public or not, for reaching fields that have no public
        /// setter.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Reads a field by name from the runtime type. An unknown name makes GetField return null
        /// and the call throw.
        /// </summary>
        private static object Get(object target, string field) => target.GetType().GetField(field, Fields).GetValue(target);

        // Writes values as the server packs them for BitBufferReader: most significant bit first, no padding.
        private sealed class Bits
        {
            /// <summary>
            /// One entry per bit, in the order written.
            /// </summary>
            private readonly List<bool> bits = new List<bool>();
            /// <summary>
            /// Writes the low count bits of value, highest first. Example: Put(256, 10) writes
            /// 0100000000.
            /// </summary>
            public Bits Put(ulong value, int count) { for (int i = count - 1; i >= 0; i--) bits.Add(((value >> i) & 1) == 1); return this; }
            public Bits Bit(bool value) => Put(value ? 1UL : 0UL, 1);
            /// <summary>
            /// The cast to uint keeps the two's-complement bits, so Int(-2) writes 31 ones followed
            /// by a zero.
            /// </summary>
            public Bits Int(int value) => Put((uint)value, 32);
            public Bits Long(long value) => Put((ulong)value, 64);
            /// <summary>
            /// Writes the float's IEEE 754 bit pattern as a 32-bit value.
            /// </summary>
            public Bits Float(float value) => Int(BitConverter.SingleToInt32Bits(value));
            public BitBufferReader Reader()
            {
                // Rounds up to whole bytes: 674 bits need 85 bytes, and the unused low bits of the
                // last byte stay 0.
                var bytes = new byte[(bits.Count + 7) / 8];
                // Bit i goes into byte i / 8 under mask 0x80 >> (i mod 8), so the first bit
                // written is the top bit of byte 0.
                for (int i = 0; i < bits.Count; i++) if (bits[i]) bytes[i >> 3] |= (byte)(0x80 >> (i & 7));
                return new BitBufferReader(bytes);
            }
        }

        [Fact]
        public void SnapshotEventsDecodeOneAfterAnotherFromTheBitStream()
        {
            // Trace: a shot and an explosion take 64 + 32 + 32 + 32 = 160 bits each, and a damage
            // record takes 64 + 32 + 32 + 1 = 129. The second damage record therefore starts at
            // bit 449 (449 mod 8 = 1) and the destroyed object at bit 578.
            var stream = new Bits()
                .Long(1_700_000_000_123L).Int(7).Float(-3.5f).Float(12.25f)           // shot
                .Long(1_700_000_000_200L).Int(3).Float(4f).Float(-8f)                 // explosion
                .Long(1_700_000_000_300L).Int(7).Float(25.5f).Bit(true)               // damage, 129 bits
                .Long(1_700_000_000_301L).Int(-2).Float(1f).Bit(false)                // the next starts mid-byte
                .Long(1_700_000_000_400L).Int(42);                                    // destroyed object
            BitBufferReader reader = stream.Reader();

            // Each SetupWithReader continues from where the previous one stopped, so the reads
            // must follow the order the records were written in.
            var shot = new ShotSnapshot();
            shot.SetupWithReader(reader);
            Assert.Equal((1_700_000_000_123L, 7), (shot.serverTime, shot.goid));
            // The shot's two floats are x and z, and y is 0.
            Assert.Equal(new Vector3(-3.5f, 0f, 12.25f), shot.targetV3);

            var explosion = new ExplosionSnapshot();
            explosion.SetupWithReader(reader);
            Assert.Equal((1_700_000_000_200L, 3), (explosion.serverTime, explosion.eType));
            // The explosion's y of 0.02 does not come from the stream.
            Assert.Equal(new Vector3(4f, 0.02f, -8f), explosion.targetV3);

            var armorHit = new GODamageSnapshot();
            var bodyHit = new GODamageSnapshot();
            armorHit.SetupWithReader(reader);
            bodyHit.SetupWithReader(reader);
            Assert.Equal((1_700_000_000_300L, 7, 25.5f, true), (armorHit.serverTime, armorHit.goId, armorHit.damageValue, armorHit.isArmor));
            // Int(-2) comes back as −2, so goId is read as a signed 32-bit value.
            Assert.Equal((1_700_000_000_301L, -2, 1f, false), (bodyHit.serverTime, bodyHit.goId, bodyHit.damageValue, bodyHit.isArmor));

            var destroyed = new DestroyedObjectSnapshot();
            destroyed.SetupWithReader(reader);
            Assert.Equal((1_700_000_000_400L, 42), (destroyed.serverTime, destroyed.goid));
        }

        [Fact]
        public void AnAngleIsReadOnlyBehindItsFlagAndTurnsVelocityFromPlusY()
        {
            // Trace: the first flag is false, so ReadAngle returns the 45 passed in. Then 256 of
            // 1024 steps × 360 gives 90, and 1023 steps gives 359.6484.
            BitBufferReader reader = new Bits().Bit(false).Bit(true).Put(256, 10).Bit(true).Put(1023, 10).Reader();
            Assert.Equal(45f, EntitySnapshot.ReadAngle(reader, 45f));
            Assert.Equal(90f, EntitySnapshot.ReadAngle(reader, 45f));
            Assert.Equal(359.6484f, EntitySnapshot.ReadAngle(reader, 0f), 3);

            // Direction is measured from +y toward +x: 90° gives (2, 0) up to float error, and 0°
            // gives (0, 3).
            Vector2 east = EntitySnapshot.VelocityFromScalarAndDirection(2f, 90f);
            Assert.Equal(2f, east.x, 4);
            Assert.Equal(0f, east.y, 4);
            Assert.Equal(new Vector2(0f, 3f), EntitySnapshot.VelocityFromScalarAndDirection(3f, 0f));
        }

        /// <summary>
        /// Leaves "type" or "value" out when null, to build tasks that lack them.
        /// </summary>
        private static SFSObject Task(int id, ETaskType? type, int groupId, int? value)
        {
            var task = new SFSObject();
            task.PutInt("id", id);
            if (type.HasValue) task.PutInt("type", (int)type.Value);
            task.PutInt("groupId", groupId);
            if (value.HasValue) task.PutInt("value", value.Value);
            return task;
        }

        private static SFSObject TasksResponse(params SFSObject[] tasks)
        {
            var array = new SFSArray();
            foreach (SFSObject task in tasks) array.AddSFSObject(task);
            var response = new SFSObject();
            response.PutSFSArray("tasks", array);
            return response;
        }

        // The widget as the match HUD holds it, its row prefab a task row.
        private static UITasksWidget TasksWidget(Action<TaskUIController> setUpRow = null)
        {
            var widget = new GameObject("Tasks").AddComponent<UITasksWidget>();
            // Adds a TaskUIController to the widget's row prefab, so every row made from it
            // carries one. setUpRow can set the row's colours before Setup.
            var rowPrefab = (GameObject)Get(widget, "taskUIPrefab");
            var row = rowPrefab.AddComponent<TaskUIController>();
            setUpRow?.Invoke(row);
            return widget;
        }

        /// <summary>
        /// true includes inactive rows.
        /// </summary>
        private static TaskUIController[] Rows(UITasksWidget widget) => widget.GetComponentsInChildren<TaskUIController>(true);
        private static string Text(TaskUIController row) => row.transform.Find("descriptionUILabel").GetComponent<UILabel>().text;
        private static bool Locked(TaskUIController row) => row.transform.Find("blockGroupTransform").gameObject.activeSelf;
        private static bool Struck(TaskUIController row) => row.transform.Find("strikeLineUISprite").gameObject.activeSelf;
        private static float Progress(TaskUIController row) => row.transform.Find("taskStateProgressBar").GetComponent<UIProgressBar>().value;

        [Fact]
        public void MissionsFromTheServerShowInTheWidgetAndTheNextGroupUnlocksWhenOneIsDone()
        {
            TasksManager.TasksGroups.Clear();
            // Trace: group 10 holds tasks 1 and 3, and group 20 holds task 5.
            TasksManager.SetupTasks(TasksResponse(
                Task(1, ETaskType.KillZombies, 10, 5),
                Task(3, ETaskType.FindNewWeapon, 10, 1),
                Task(5, ETaskType.DestroyObjects, 20, 3)));
            UITasksWidget widget = TasksWidget();
            widget.Setup(TasksManager.TasksGroups);

            TaskUIController[] rows = Rows(widget);
            Assert.Equal(new[] { "Kill 5 zombies", "Find a new weapon", "Destroy objects 0/3" }, rows.Select(Text));
            // Group 20's row stays locked until group 10 is complete.
            Assert.Equal(new[] { false, false, true }, rows.Select(Locked));
            // Task 5 is expected at index 3, the third row.
            Assert.Equal(3, widget.GetTaskIndex(5));

            // Trace: 4 of 5 leaves one to go, shown as "Kill 1 zombie", and the bar reaches 4 / 5
            // = 0.8 after 0.6 seconds.
            TasksManager.UpdateTaskProgress(1, 4);
            Run(0.6f);
            Assert.Equal("Kill 1 zombie", Text(rows[0]));
            Assert.Equal(0.8f, Progress(rows[0]), 3);

            // At its target, the row shows the full count again and is struck through. Task 5
            // stays unavailable while task 3 is still open.
            TasksManager.UpdateTaskProgress(1, 5);
            Assert.Equal(("Kill 5 zombies", true), (Text(rows[0]), Struck(rows[0])));
            Assert.False(TasksManager.IsAvailableTask(5));

            // Finishing task 3 completes group 10 and unlocks task 5. The lock on its row clears
            // after 0.3 seconds.
            TasksManager.UpdateTaskProgress(3, 1);
            Assert.True(TasksManager.TasksGroups[10].isCompleted);
            Assert.True(TasksManager.IsAvailableTask(5));
            Run(0.3f);
            Assert.False(Locked(rows[2]));
        }

        [Fact]
        public void TasksWithoutTypeOrValueAreSkippedAndAGroupIsDoneOnlyAtEachTasksExactTarget()
        {
            TasksManager.TasksGroups.Clear();
            // Neither a null response nor one without "tasks" adds any task.
            TasksManager.SetupTasks(null);
            TasksManager.SetupTasks(new SFSObject());
            Assert.False(TasksManager.HasTasks);

            // Task 2 has no type and task 3 has no value, so both are skipped and group 1 keeps
            // only task 1.
            TasksManager.SetupTasks(TasksResponse(
                Task(1, ETaskType.KillPlayers, 1, 2),
                Task(2, null, 1, 4),
                Task(3, ETaskType.KillZombies, 1, null),
                Task(4, ETaskType.KillZombies, 2, 1)));
            Assert.Equal(new[] { 1 }, TasksManager.TasksGroups[1].tasks.Select(t => t.id));
            Assert.Null(TasksManager.GetTaskData(2));
            Assert.False(TasksManager.IsAvailableTask(99));
            // The group after 1 is group 2, and after the last group there is none.
            Assert.Same(TasksManager.TasksGroups[2], TasksManager.GetNextTasksGroupData(1));
            Assert.Null(TasksManager.GetNextTasksGroupData(2));

            var completed = new List<int>();
            Action<OnTasksGroupCompletedMessage> onGroup = m => completed.Add(m.taskGroupId);
            // Detached in finally, so the listener does not stay attached if an assertion fails.
            MessageSystem.AttachListener(onGroup);
            try
            {
                // Progress of 3 overshoots the target of 2 and completes nothing. Only exactly 2
                // completes the group.
                TasksManager.UpdateTaskProgress(1, 3);
                Assert.Empty(completed);
                Assert.False(TasksManager.IsAvailableTask(4));
                TasksManager.UpdateTaskProgress(1, 2);
                Assert.Equal(new[] { 1 }, completed);
                Assert.True(TasksManager.IsAvailableTask(4));
            }
            finally { MessageSystem.DetachListener(onGroup); }
        }

        [Fact]
        public void RowsSortByTheWidgetsOrderWithinAGroupTakeTheirTypesColourAndAZeroTargetShowsDone()
        {
            var red = new Color(1f, 0f, 0f, 1f);
            TasksManager.TasksGroups.Clear();
            // Trace: the expected order puts the zero-target KillZombies row first, followed by
            // KillPlayers and DestroyObjects in tasksOrder order.
            TasksManager.SetupTasks(TasksResponse(
                Task(1, ETaskType.DestroyObjects, 1, 4),
                Task(2, ETaskType.KillPlayers, 1, 3),
                Task(3, ETaskType.KillZombies, 1, 0)));
            UITasksWidget widget = TasksWidget(row =>
            {
                ((List<TaskIndicatorColor>)Get(row, "nocompletedIndicatorColors")).Add(new TaskIndicatorColor { taskType = ETaskType.KillPlayers, color = red });
                row.GetType().GetField("completedIndicatorColor", Fields).SetValue(row, Color.green);
            });
            ((List<ETaskType>)Get(widget, "tasksOrder")).AddRange(new[] { ETaskType.KillPlayers, ETaskType.DestroyObjects });
            widget.Setup(TasksManager.TasksGroups);

            TaskUIController[] rows = Rows(widget);
            // A zero target shows "Kill 0 zombies", struck through, with an empty bar.
            Assert.Equal(new[] { "Kill 0 zombies", "Kill 3 players", "Destroy objects 0/4" }, rows.Select(Text));
            Assert.Equal(new[] { true, false, false }, rows.Select(Struck));
            Assert.Equal(0f, Progress(rows[0]));
            UIProgressBar Bar(TaskUIController row) => row.transform.Find("taskStateProgressBar").GetComponent<UIProgressBar>();
            // Trace: the done row is green, KillPlayers is red, and DestroyObjects, with no colour
            // entry, stays white.
            Assert.Equal(new[] { Color.green, red, Color.white }, rows.Select(r => Bar(r).foregroundWidget.color));
        }

        [Fact]
        public void WeaponStaticDataReadsItsConfigShellsAndTheAimAreaKeysSent()
        {
            var data = new SFSObject();
            data.PutInt("type", (int)EObjectType.weapon);
            data.PutInt("magazine", 30);
            data.PutInt("magazineCount", 3);
            data.PutInt("shootTime", 120);
            data.PutInt("reloadingTime", 1500);
            data.PutBool("interception", true);
            data.PutInt("aimDelay", 250);
            var shells = new SFSArray();
            foreach (float angle in new[] { -5f, 5f })
            {
                var shell = new SFSObject();
                shell.PutFloat("angle", angle);
                shell.PutFloat("speed", 40f);
                shells.AddSFSObject(shell);
            }
            data.PutSFSArray("shells", shells);
            var aimArea = new SFSObject();
            aimArea.PutFloat("distance", 9.5f);
            aimArea.PutFloat("angle", 30f);
            data.PutSFSObject("aimArea", aimArea);

            var weapon = new WeaponSFSMapObjectStaticData();
            weapon.SetupWithSFSObject(data);

            Assert.Equal(EObjectType.weapon, weapon.objectType);
            // Key names differ from field names: for example, "magazine" fills magazineCapacity
            // and "shootTime" fills shootCooldown.
            Assert.Equal((30, 3, 120, 1500, true), (weapon.magazineCapacity, weapon.magazinesCount, weapon.shootCooldown, weapon.reloadCooldown, weapon.interception));
            // Trace: aimDelay is sent as 250 milliseconds and read as 0.25 seconds.
            Assert.Equal(0.25f, weapon.aimDelay);
            // Each shell becomes an entry of type Shell with its angle and speed, in array order.
            Assert.Equal(new[] { (EObjectType.Shell, -5f, 40f), (EObjectType.Shell, 5f, 40f) }, weapon.Shells.Select(s => (s.objectType, s.Angle, s.Speed)));
            // Only distance and angle are sent for aimArea, so width and radius stay 0.
            Assert.Equal((9.5f, 0f, 30f, 0f), (weapon.aimAreaDistance, weapon.aimAreaWidth, weapon.aimAreaAngle, weapon.aimAreaRadius));
        }
    }
}
