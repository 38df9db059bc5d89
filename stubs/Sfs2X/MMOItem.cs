// Stand-in for the SmartFoxServer 2X client API's MMO items (Sfs2X.Entities: IMMOItem, MMOItem; Sfs2X.Entities.Data:
// Vec3D): a world item of a room with its id, its variables and its position.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities.Data
{
    public class Vec3D
    {
        public float FloatX { get; }
        public float FloatY { get; }
        public float FloatZ { get; }

        public Vec3D(float x, float y, float z)
        {
            FloatX = x;
            FloatY = y;
            FloatZ = z;
        }
    }
}

namespace Sfs2X.Entities
{
    public interface IMMOItem
    {
        int Id { get; }
        Vec3D AOIEntryPoint { get; }
        List<IMMOItemVariable> GetVariables();
    }

    public class MMOItem : IMMOItem
    {
        private readonly List<IMMOItemVariable> variables;

        public int Id { get; }
        public Vec3D AOIEntryPoint { get; }

        public MMOItem(int id, Vec3D position, List<IMMOItemVariable> variables)
        {
            Id = id;
            AOIEntryPoint = position;
            this.variables = variables;
        }

        public List<IMMOItemVariable> GetVariables() => variables;
    }
}
