/*
 * Returns the name of the member that a parameterless lambda reads, e.g. "Title" for () => Title.
 * A conversion node around the access, as for a boxed value type, is unwrapped first; any other
 * body shape fails the cast.
 */
using System.Linq.Expressions;

namespace dorriVan
{
    // Helper class to convert an expression to a member
    public static class ExpressionHelper
    {
        public static string ExpressionName<T>(Expression<System.Func<T>> expression)
        {
            LambdaExpression lambda = expression;
            MemberExpression memberExpression;
            if (lambda.Body is UnaryExpression)
            {
                UnaryExpression unaryExpression = (UnaryExpression)lambda.Body;
                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else
                memberExpression = (MemberExpression)lambda.Body;

            return memberExpression.Member.Name;
        }
    }
}
