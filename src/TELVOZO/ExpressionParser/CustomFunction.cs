/*
 * Expression node that re-evaluates its argument nodes on each read and passes their values to a
 * delegate. ToString prints the name with its arguments, for example "max( 2, 5 )".
 */
using System;
using System.Linq;

namespace TELVOZO.ExpressionParser
{
    public class CustomFunction : IValue
    {
        public CustomFunction(string aName, Func<double[], double> aDelegate, params IValue[] aValues)
        {
            m_Delegate = aDelegate;
            m_Params = aValues;
            m_Name = aName;
        }
        IValue[] m_Params;
        Func<double[], double> m_Delegate;
        string m_Name;
        public double Value
        {
            get
            {
                // A null array passes null to the delegate and prints only the name. An empty
                // params call gives an empty array, so it prints "name(  )".
                if (m_Params == null)
                    return m_Delegate(null);
                return m_Delegate(m_Params.Select(p => p.Value).ToArray());
            }
        }
        public override string ToString()
        {
            if (m_Params == null)
                return m_Name;
            return m_Name + "( " + string.Join(", ", m_Params.Select(v => v.ToString()).ToArray()) + " )";
        }
    }
}
