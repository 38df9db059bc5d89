/*
 * Checks the JSON that map objects produce through IJsonExportable.GetJsonObject, parsed back with
 * System.Text.Json so fields can be read by name. The constructor installs a log handler that
 * keeps only error messages, and Dispose restores the previous one, so each test can assert which
 * export problems were logged. MapObject builds a bare export component with its object type and
 * prefab id set. The tests cover obstacles with box colliders, objects with no colliders, spawner
 * probability groups and weapon pickups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The map editor's export: each map object's export data gives its JSON.
    public class MapExportTests : EngineTest
    {
        /// <summary>
        /// Holds only messages logged as errors; all other log types are dropped.
        /// </summary>
        private readonly List<string> errors = new List<string>();
        /// <summary>
        /// The handler in place when the test begins, which Dispose puts back so later tests stop
        /// logging into this list.
        /// </summary>
        private readonly System.Action<LogType, string> console = Debug.logHandler;

        public MapExportTests()
        {
            Debug.logHandler = (type, message) => { if (type == LogType.Error) errors.Add(message); };
        }

        public override void Dispose()
        {
            Debug.logHandler = console;
            base.Dispose();
        }

        /// <summary>
        /// Turns the export into text and parses it, so values written as strings and values
        /// written as numbers can both be read.
        /// </summary>
        private static JsonElement Export(IJsonExportable data) => JsonDocument.Parse(data.GetJsonObject().ToString()).RootElement;

        /// <summary>
        /// Reads "vertices" as an array of points, each one an array of floats such as [2, -2].
        /// </summary>
        private static float[][] Footprint(JsonElement collider) =>
            collider.GetProperty("vertices").EnumerateArray().Select(v => v.EnumerateArray().Select(c => c.GetSingle()).ToArray()).ToArray();

        /// <summary>
        /// The GameObject's name matters because the logged errors are expected to include it.
        /// </summary>
        private static T MapObject<T>(string name, EObjectType type, int prefabId) where T : BaseExportData
        {
            var data = new GameObject(name).AddComponent<T>();
            data.objectType = type;
            data.prefabId = prefabId;
            return data;
        }

        [Fact]
        public void ObstacleExportsItsTypeModelGroundFootprintsAndCollisionFlags()
        {
            // A crate placed and turned on the map, with a box collider on a child set off to its side.
            var crate = MapObject<BaseObstacleExportData>("Crate", EObjectType.Obstacles, 12);
            crate.transform.position = new Vector3(10f, 0f, 5f);
            crate.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            var box = new GameObject("Box").AddComponent<BoxCollider>();
            box.transform.SetParent(crate.transform, false);
            box.transform.localPosition = new Vector3(1f, 0f, 0f);
            box.size = new Vector3(2f, 1f, 4f);
            crate.boxColliders = new[] { box };
            // Overwrites only isCollideWithShells. The other collision flags keep their values and
            // export as "True".
            JsonUtility.FromJsonOverwrite("{\"isCollideWithShells\":false}", crate);

            JsonElement json = Export(crate);

            // The type and model id are written as strings of their numbers: Obstacles as "2" and
            // prefab 12 as "12".
            Assert.Equal("2", json.GetProperty("type").GetString());
            Assert.Equal("12", json.GetProperty("modelId").GetString());
            JsonElement collider = Assert.Single(json.GetProperty("colliders").EnumerateArray());
            // The box's bottom corners, in the crate's own space, as x and z.
            float[][] corners = Footprint(collider);
            // Trace: the box sits at local x = 1 and is 2 wide in x and 4 deep in z, so it spans x
            // 0 to 2 and z −2 to 2. The crate's position and turn do not enter these corners.
            float[][] expected = { new[] { 2f, -2f }, new[] { 0f, -2f }, new[] { 0f, 2f }, new[] { 2f, 2f } };
            Assert.Equal(4, corners.Length);
            for (int i = 0; i < 4; i++)
            {
                // Compared to 3 decimal places, because the transform math leaves float rounding
                // error.
                Assert.Equal(expected[i][0], corners[i][0], 3);
                Assert.Equal(expected[i][1], corners[i][1], 3);
            }
            Assert.Equal("True", json.GetProperty("isCollideWithZombies").GetString());
            Assert.Equal("True", json.GetProperty("isCollideWithPlayers").GetString());
            Assert.Equal("False", json.GetProperty("isCollideWithShells").GetString());
            // The map's obstacle prefabs give their box colliders: the bush's 3 by 3, the crate's 2 by 2.
            foreach (var (prefab, half) in new[] { ("Obstacles_1", 1.5f), ("Obstacles_2", 1f) })
            {
                var obstacle = Resources.Load<GameObject>("Prefabs/GameWorldObjects/Obstacles/" + prefab).GetComponent<BaseExportData>();
                JsonElement footprint = Assert.Single(Export(obstacle).GetProperty("colliders").EnumerateArray());
                // SelectMany flattens the x,z pairs in the same corner order as above. For the
                // bush, half is 1.5.
                Assert.Equal(new[] { half, -half, -half, -half, -half, half, half, half }, Footprint(footprint).SelectMany(c => c));
            }
            // A well-formed obstacle logs no errors.
            Assert.Empty(errors);
        }

        [Fact]
        public void AnObjectWithNoCollidersLeavesThemOutAndAnUndefinedTypeIsLoggedButExported()
        {
            var rock = MapObject<BaseExportData>("Rock", EObjectType.Undefined, 3);
            // With only a null entry there is no collider to write, so the "colliders" key is left
            // out rather than written empty.
            rock.boxColliders = new BoxCollider[] { null };

            JsonElement json = Export(rock);

            Assert.False(json.TryGetProperty("colliders", out _));
            // Undefined exports as "0", and an error naming Rock is logged as well.
            Assert.Equal("0", json.GetProperty("type").GetString());
            Assert.Contains(errors, e => e.Contains("objectType is undefined") && e.Contains("Rock"));
        }

        [Fact]
        public void SpawnerGroupsGiveWholePercentsAndAlignedModelsAndCountsSkippingEmptyEntries()
        {
            var crate = MapObject<BaseObstacleExportData>("Crate", EObjectType.Obstacles, 7);
            var medkit = MapObject<BaseExportData>("Medkit", EObjectType.eOTPickupSpawner, 9);
            var spawner = MapObject<BaseSpawnerExportData>("Spawner", EObjectType.eOTPickupSpawner, 20);
            // Trace: 0.255 as a percentage is 25.5, which exports as the whole number 26.
            var group = new SpawnProbabilityGroup { probability = 0.255f };
            group.items.Add(new SpawnGroupItem { item = crate, count = 2 });
            // The null entry is skipped and logged, so values and counts stay aligned: ids 7 and 9
            // with counts 2 and 1.
            group.items.Add(null);
            group.items.Add(new SpawnGroupItem { item = medkit, count = 1 });
            spawner.spawnProbabilityGroups.Add(group);

            JsonElement exported = Assert.Single(Export(spawner).GetProperty("spawnGroups").EnumerateArray());

            Assert.Equal(26, exported.GetProperty("probability").GetInt32());
            Assert.Equal(new[] { 7, 9 }, exported.GetProperty("values").EnumerateArray().Select(v => v.GetInt32()));
            Assert.Equal(new[] { 2, 1 }, exported.GetProperty("counts").EnumerateArray().Select(v => v.GetInt32()));
            Assert.Contains(errors, e => e.Contains("item is null") && e.Contains("Spawner"));

            // A spawner with no groups is logged and still exports an empty list.
            var empty = MapObject<BaseSpawnerExportData>("EmptySpawner", EObjectType.eOTPickupSpawner, 21);
            // A spawner with no groups still writes spawnGroups, as an empty array.
            Assert.Empty(Export(empty).GetProperty("spawnGroups").EnumerateArray());
            Assert.Contains(errors, e => e.Contains("spawnProbabilityGroups is null or empty") && e.Contains("EmptySpawner"));
        }

        [Fact]
        public void WeaponPickupGivesItsTypeAsTextAndItsSpawnPointTheTimeInMillisecondsAndTypesAsNumbers()
        {
            var pickup = MapObject<WeaponPickupExportData>("Pickup", EObjectType.weapon, 30);
            pickup.weaponType = EWeaponType.Flamethrower;
            // weaponType is written as its enum number in a string: Flamethrower gives "4".
            Assert.Equal("4", Export(pickup).GetProperty("weaponType").GetString());

            var point = MapObject<WeaponPickupSpawnPointExportData>("PickupPoint", EObjectType.eOTPickupSpawner, 31);
            // Trace: 1.5 seconds is written as the whole number 1500 milliseconds.
            point.spawnTimeSeconds = 1.5f;
            var group = new WeaponTypeProbabilityGroup { probability = 0.25f };
            group.items.Add(EWeaponType.Flamethrower);
            // Undefined stays in values as 0, but an error naming PickupPoint is logged.
            group.items.Add(EWeaponType.Undefined);
            point.weaponTypesProbabilityGroups.Add(group);

            JsonElement json = Export(point);

            Assert.Equal(1500, json.GetProperty("spawnTime").GetInt32());
            JsonElement types = Assert.Single(json.GetProperty("weaponTypes").EnumerateArray());
            Assert.Equal(25, types.GetProperty("probability").GetInt32());
            Assert.Equal(new[] { 4, 0 }, types.GetProperty("values").EnumerateArray().Select(v => v.GetInt32()));
            Assert.Contains(errors, e => e.Contains("weaponType is Undefined") && e.Contains("PickupPoint"));
        }
    }
}
