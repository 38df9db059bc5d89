/*
 * Returns 1 divided by the child's value on each read. A child of 4 gives 0.25 and prints "( 1/4
 * )".
 */
namespace TELVOZO.ExpressionParser
{
    public class OperationReciprocal : IValue
    {
        public OperationReciprocal(IValue aValue)
        {
            m_Value = aValue;
        }
        IValue m_Value;
        public double Value
        {
            // Double division means a zero child yields infinity instead of throwing.
            get { return 1.0 / m_Value.Value; }
        }
        public override string ToString()
        {
            return "( 1/" + m_Value + " )";
        }
    }
}
