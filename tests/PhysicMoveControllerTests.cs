/*
 * Checks PhysicMoveController.Move on a mover built in code, whose private collisionMask is set by
 * reflection. With mask -1 a box one unit wide centred at x 2 stops a move to x 3 at x 1, half a
 * unit before its face at 1.5. A Water-only mask ignores the box, which sits on the default layer.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // PhysicMoveController.Move: a sphere moved in steps of 0.2 is held back by colliders in its mask.
    public class PhysicMoveControllerTests : EngineTest
    {
        private static PhysicMoveController Mover(int mask)
        {
            var mover = new GameObject("mover").AddComponent<PhysicMoveController>();
            // The mask is private, so it is written through reflection as a LayerMask.
            typeof(PhysicMoveController).GetField("collisionMask", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mover, (LayerMask)mask);
            return mover;
        }

        [Fact]
        public void WallInTheMaskStopsTheSphereAtItsRadius()
        {
            var wall = new GameObject("wall");
            wall.transform.position = new Vector3(2f, 0f, 0f);
            wall.AddComponent<BoxCollider>();

            Vector3 held = Mover(-1).Move(new Vector3(3f, 0f, 0f), Vector3.zero);
            Assert.Equal(1f, held.x, 3);

            Vector3 free = Mover(LayerMask.GetMask("Water")).Move(new Vector3(3f, 0f, 0f), Vector3.zero);
            Assert.Equal(3f, free.x, 3);
        }

        [Fact]
        public void TinyMotionIsIgnored()
        {
            Vector3 start = new Vector3(1f, 2f, 3f);
            Assert.Equal(start, Mover(-1).Move(new Vector3(0.005f, 0f, 0f), start));
        }
    }
}
