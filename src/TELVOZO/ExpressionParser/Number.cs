/*
 * Leaf node holding a mutable double. Setting Value changes the result of every tree that holds
 * this node.
 */
namespace TELVOZO.ExpressionParser
{
    public class Number : IValue
    {
        private double m_Value;

        public Number(double aValue)
        {
            m_Value = aValue;
        }

        public double Value { get { return m_Value; } set { m_Value = value; } }

        public override string ToString()
        {
            // The concatenation formats the double with the current culture's rules.
            return "" + m_Value + "";
        }
    }
}
