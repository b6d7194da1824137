// Stand-in for SQL Server: LINQ over the JSON tables, with the EF functions (DbFunctions) the queries
// call evaluated in memory and text compared as SQL Server's default collation does (case-insensitive).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Albelio.Stubs.Data
{
    internal class JsonQuery<T> : IOrderedQueryable<T>
    {
        public JsonQuery(IQueryable<T> source) : this(source.Expression) { }

        public JsonQuery(Expression expression)
        {
            Expression = expression;
        }

        public Type ElementType => typeof(T);

        public Expression Expression { get; }

        public IQueryProvider Provider => JsonQueryProvider.Instance;

        public IEnumerator<T> GetEnumerator()
        {
            return new EnumerableQuery<T>(InMemoryFunctions.Rewrite(Expression)).AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class JsonQueryProvider : IQueryProvider
    {
        public static readonly JsonQueryProvider Instance = new JsonQueryProvider();

        public IQueryable CreateQuery(Expression expression)
        {
            var elementType = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                .GetGenericArguments()[0];
            return (IQueryable)Activator.CreateInstance(typeof(JsonQuery<>).MakeGenericType(elementType), expression);
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new JsonQuery<TElement>(expression);

        public object Execute(Expression expression) => Execute<object>(expression);

        public TResult Execute<TResult>(Expression expression)
        {
            IQueryProvider provider = new EnumerableQuery<TResult>(Expression.Constant(new TResult[0]));
            return provider.Execute<TResult>(InMemoryFunctions.Rewrite(expression));
        }
    }

    /// <summary>
    /// In-memory equivalents of the DbFunctions the queries call
    /// </summary>
    public static class InMemoryFunctions
    {
        public static DateTime? TruncateTime(DateTime? dateValue) => dateValue?.Date;

        public static DateTimeOffset? TruncateTime(DateTimeOffset? dateValue) =>
            dateValue.HasValue ? new DateTimeOffset(dateValue.Value.Date, dateValue.Value.Offset) : (DateTimeOffset?)null;

        public static DateTime? AddMinutes(DateTime? dateValue, int? addValue) =>
            dateValue.HasValue && addValue.HasValue ? dateValue.Value.AddMinutes(addValue.Value) : (DateTime?)null;

        public static DateTime? CreateDateTime(int? year, int? month, int? day, int? hour, int? minute, double? second) =>
            year.HasValue && month.HasValue && day.HasValue && hour.HasValue && minute.HasValue && second.HasValue
                ? new DateTime(year.Value, month.Value, day.Value, hour.Value, minute.Value, 0).AddSeconds(second.Value)
                : (DateTime?)null;

        //as SQL's DATEDIFF: the number of day (minute) boundaries crossed
        public static int? DiffDays(DateTime? dateValue1, DateTime? dateValue2) =>
            dateValue1.HasValue && dateValue2.HasValue ? (int)(dateValue2.Value.Date - dateValue1.Value.Date).TotalDays : (int?)null;

        public static int? DiffMinutes(DateTime? timeValue1, DateTime? timeValue2) =>
            timeValue1.HasValue && timeValue2.HasValue
                ? (int)(Minutes(timeValue2.Value) - Minutes(timeValue1.Value))
                : (int?)null;

        private static long Minutes(DateTime value) => value.Ticks / TimeSpan.TicksPerMinute;

        internal static Expression Rewrite(Expression expression) => new Rewriter().Visit(expression);

        //as SQL Server's default collation: text is compared case-insensitively
        private static readonly MethodInfo StringEquals = typeof(string).GetMethod("Equals", new[] { typeof(string), typeof(string), typeof(StringComparison) });
        private static readonly Expression Collation = Expression.Constant(StringComparison.InvariantCultureIgnoreCase);
        private static readonly Expression Comparer = Expression.Constant(StringComparer.InvariantCultureIgnoreCase, typeof(IEqualityComparer<string>));
        private static readonly Expression OrderComparer = Expression.Constant(StringComparer.InvariantCultureIgnoreCase, typeof(IComparer<string>));

        private static Expression Order(string name, Expression source, LambdaExpression key)
        {
            var types = new[] { key.Parameters[0].Type, key.ReturnType };
            return key.ReturnType == typeof(string)
                ? Expression.Call(typeof(Queryable), name, types, source, Expression.Quote(key), OrderComparer)
                : Expression.Call(typeof(Queryable), name, types, source, Expression.Quote(key));
        }

        private class Rewriter : ExpressionVisitor
        {
            protected override Expression VisitBinary(BinaryExpression node)
            {
                // String == and != become case-insensitive string.Equals here, which still tells
                // 'ab' and 'ab ' apart. SQL Server's = ignores trailing spaces, so such values
                // match in SQL Server but not in this stub.
                if ((node.NodeType == ExpressionType.Equal || node.NodeType == ExpressionType.NotEqual) && node.Left.Type == typeof(string) && node.Right.Type == typeof(string))
                {
                    var equals = Expression.Call(StringEquals,
                        Visit(node.Left), Visit(node.Right), Collation);
                    return node.NodeType == ExpressionType.Equal ? (Expression)equals : Expression.Not(equals);
                }
                return base.VisitBinary(node);
            }

            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                if (node.Method.DeclaringType == typeof(string) && node.Method.GetParameters().All(p => p.ParameterType == typeof(string)))
                {
                    var arguments = (node.Object == null ? node.Arguments : new[] { node.Object }.Concat(node.Arguments)).Select(Visit).ToArray();
                    switch (node.Method.Name)
                    {
                        case "Equals":
                            return Expression.Call(StringEquals,
                                arguments[0], arguments[1], Collation);
                        case "Contains":
                        case "StartsWith":
                        case "EndsWith":
                            var contains = node.Method.Name == "Contains";
                            var match = Expression.Call(arguments[0], typeof(string).GetMethod(contains ? "IndexOf" : node.Method.Name, new[] { typeof(string), typeof(StringComparison) }),
                                arguments[1], Collation);
                            //as SQL's LIKE: a null text matches nothing
                            return Expression.AndAlso(Expression.NotEqual(arguments[0], Expression.Constant(null, typeof(string))),
                                contains ? Expression.GreaterThanOrEqual(match, Expression.Constant(0)) : (Expression)match);
                    }
                }
                //a list of texts' Contains is SQL's IN: its values compared as the collation does
                var list = node.Object ?? node.Arguments.FirstOrDefault();
                if (node.Method.Name == "Contains" && list != null && typeof(IEnumerable<string>).IsAssignableFrom(list.Type) && node.Arguments.Last().Type == typeof(string))
                    return Expression.Call(node.Method.DeclaringType == typeof(Queryable) ? typeof(Queryable) : typeof(Enumerable), "Contains", new[] { typeof(string) },
                        Visit(list), Visit(node.Arguments.Last()), Comparer);
                if (node.Method.DeclaringType == typeof(DbFunctions))
                {
                    var types = node.Method.GetParameters().Select(p => p.ParameterType).ToArray();
                    // A DbFunctions call with no method here of the same name and parameter types
                    // throws NotSupportedException when the query runs. EF instead sends such
                    // calls to the database.
                    var method = typeof(InMemoryFunctions).GetMethod(node.Method.Name, types)
                        ?? throw new NotSupportedException("DbFunctions." + node.Method.Name + " has no in-memory equivalent.");
                    return Expression.Call(method, node.Arguments.Select(Visit));
                }
                //as EF: a row of several values (an anonymous type) is not order comparable; texts are ordered as the collation does
                if (node.Method.DeclaringType == typeof(Queryable) && (node.Method.Name.StartsWith("OrderBy") || node.Method.Name.StartsWith("ThenBy")))
                {
                    var key = (LambdaExpression)((UnaryExpression)node.Arguments[1]).Operand;
                    if (key.ReturnType.IsClass && key.ReturnType.Name.Contains("AnonymousType"))
                        throw new ArgumentException("DbSortClause expressions must have a type that is order comparable.", "key");
                    if (key.ReturnType == typeof(string) && node.Arguments.Count == 2)
                        return Order(node.Method.Name, Visit(node.Arguments[0]), (LambdaExpression)Visit(key));
                }
                return base.VisitMethodCall(node);
            }
        }
    }
}
