/*
 * Adds child values on each read, and prints them joined by " + " inside parentheses. An empty sum
 * evaluates to 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace TELVOZO.ExpressionParser
{
    public class OperationSum : IValue
    {
        /// <summary>
        /// Flattens nested sums into one list. A child sum was already flattened when it was built,
        /// so Sum(a, Sum(b, c)) stores a, b and c and prints "( a + b + c )". A null argument array
        /// throws at aValues.Length.
        /// </summary>
        public OperationSum(params IValue[] aValues)
        {
            List<IValue> values = new List<IValue>(aValues.Length);
            foreach (var v in aValues)
            {
                var c = v as OperationSum;
                if (c == null)
                    values.Add(v);
                else
                    values.AddRange(c.m_Values);
            }
            m_Values = values.ToArray();
        }
        IValue[] m_Values;
        public double Value
        {
            get { return m_Values.Select(v => v.Value).Sum(); }
        }
        public override string ToString()
        {
            return "( " + string.Join(" + ", m_Values.Select(v => v.ToString()).ToArray()) + " )";
        }
    }
}
