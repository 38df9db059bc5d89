
// contains:
//    interface IValue
//    ExpressionDelegate
//    MultiResultDelegate

namespace TELVOZO.ExpressionParser
{
    /// <summary>
    /// Because the parameter is params, callers may pass separate doubles or one array.
    /// </summary>
    public delegate double ExpressionDelegate(params double[] aParams);
    /// <summary>
    /// Anything that can supply a double on demand.
    /// </summary>
    public interface IValue { double Value { get; } }
    /// <summary>
    /// Same inputs as ExpressionDelegate, but returns several results at once.
    /// </summary>
    public delegate double[] MultiResultDelegate(params double[] aParams);
}
