/*
 * Unary node that negates its child's value on each read. It prints as "( -x )", so a child of 3
 * prints "( -3 )".
 */
namespace TELVOZO.ExpressionParser
{
    public class OperationNegate : IValue
    {
        public OperationNegate(IValue aValue)
        {
            m_Value = aValue;
        }
        IValue m_Value;
        public double Value
        {
            get { return -m_Value.Value; }
        }
        public override string ToString()
        {
            return "( -" + m_Value + " )";
        }
    }
}
