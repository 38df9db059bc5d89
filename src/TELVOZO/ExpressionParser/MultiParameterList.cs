/*
 * Holds comma-separated argument nodes. Value yields the first argument's value, or 0 when the
 * list is empty, so a list of 3 and 4 gives Value 3 and prints "3, 4".
 */
using System.Linq;

namespace TELVOZO.ExpressionParser
{
    public class MultiParameterList : IValue
    {
        public MultiParameterList(params IValue[] aValues)
        {
            m_Values = aValues;
        }

        IValue[] m_Values;

        /// <summary>
        /// Returns the stored array itself rather than a copy.
        /// </summary>
        public IValue[] Parameters { get { return m_Values; } }
        public double Value
        {
            get { return m_Values.Select(v => v.Value).FirstOrDefault(); }
        }

        public override string ToString()
        {
            return string.Join(", ", m_Values.Select(v => v.ToString()).ToArray());
        }
    }
}
