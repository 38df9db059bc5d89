/*
 * Multiplies all child values on each read. Children 2, 3 and 4 give 24 and print "( 2 * 3 * 4 )".
 */
using System.Linq;

namespace TELVOZO.ExpressionParser
{
    public class OperationProduct : IValue
    {
        public OperationProduct(params IValue[] aValues)
        {
            m_Values = aValues;
        }

        IValue[] m_Values;

        public double Value
        {
            // Aggregate without a seed throws InvalidOperationException when there are no
            // children.
            get { return m_Values.Select(v => v.Value).Aggregate((v1, v2) => v1 * v2); }
        }

        public override string ToString()
        {
            return "( " + string.Join(" * ", m_Values.Select(v => v.ToString()).ToArray()) + " )";
        }
    }
}
