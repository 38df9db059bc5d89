/*
 * Checks that expression-tree nodes both evaluate and print, with a sum inside a sum flattened
 * into one bracket group.
 */
using System.Globalization;
using System.Threading;
using TELVOZO.ExpressionParser;
using Xunit;

namespace Game.Tests
{
    public class ExpressionParserTests
    {
        /// <summary>
        /// Invariant culture keeps the printed numbers the same on every machine, whatever its
        /// decimal separator.
        /// </summary>
        public ExpressionParserTests() => Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        [Fact]
        public void NestedSumFlattens()
        {
            var sum = new OperationSum(new Number(1), new OperationSum(new Number(2), new Number(3)));
            Assert.Equal(6, sum.Value);
            Assert.Equal("( 1 + 2 + 3 )", sum.ToString());
        }

        [Fact]
        public void ProductPowerNegationAndReciprocalEvaluateAndPrint()
        {
            var expression = new OperationProduct(
                new OperationPower(new Number(2), new Number(3)),
                new OperationNegate(new Number(3)),
                new OperationReciprocal(new Number(4)));
            // 2^3 * (-3) * (1/4) = 8 * -3 / 4 = -6.
            Assert.Equal(-6, expression.Value);
            Assert.Equal("( ( 2^3 ) * ( -3 ) * ( 1/4 ) )", expression.ToString());
        }
    }
}
