/*
 * Raises the base node to the power node using Math.Pow, evaluated on each read. A base of 2 and
 * an exponent of 3 gives 8 and prints "( 2^3 )".
 */
using System;

namespace TELVOZO.ExpressionParser
{
    public class OperationPower : IValue
    {
        public OperationPower(IValue aValue, IValue aPower)
        {
            m_Value = aValue;
            m_Power = aPower;
        }
        IValue m_Value;
        IValue m_Power;
        public double Value
        {
            // A negative base with a non-integer exponent, such as -8 and 1/3, yields NaN.
            get { return Math.Pow(m_Value.Value, m_Power.Value); }
        }
        public override string ToString()
        {
            return "( " + m_Value + "^" + m_Power + " )";
        }
    }
}
