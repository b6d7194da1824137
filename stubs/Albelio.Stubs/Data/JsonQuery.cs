// Stand-in for SQL Server: LINQ over the JSON tables, with the EF functions (DbFunctions) the queries
// call evaluated in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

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

        private class Rewriter : ExpressionVisitor
        {
            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                if (node.Method.DeclaringType == typeof(DbFunctions))
                {
                    var types = node.Method.GetParameters().Select(p => p.ParameterType).ToArray();
                    var method = typeof(InMemoryFunctions).GetMethod(node.Method.Name, types)
                        ?? throw new NotSupportedException("DbFunctions." + node.Method.Name + " has no in-memory equivalent.");
                    return Expression.Call(method, node.Arguments.Select(Visit));
                }
                //as SQL: ordering by a row of several values (an anonymous type) orders by each value in turn
                if (node.Method.DeclaringType == typeof(Queryable) && (node.Method.Name.StartsWith("OrderBy") || node.Method.Name.StartsWith("ThenBy")))
                {
                    var key = (LambdaExpression)((UnaryExpression)node.Arguments[1]).Operand;
                    if (key.ReturnType.IsClass && key.ReturnType.Name.Contains("AnonymousType"))
                    {
                        var source = Visit(node.Arguments[0]);
                        var then = node.Method.Name.StartsWith("ThenBy");
                        foreach (var property in key.ReturnType.GetProperties())
                        {
                            var value = Expression.Lambda(Expression.Property(key.Body, property), key.Parameters);
                            var name = (then ? "ThenBy" : "OrderBy") + (node.Method.Name.EndsWith("Descending") ? "Descending" : "");
                            source = Expression.Call(typeof(Queryable), name, new[] { key.Parameters[0].Type, property.PropertyType }, source, Expression.Quote(value));
                            then = true;
                        }
                        return source;
                    }
                }
                return base.VisitMethodCall(node);
            }
        }
    }
}
