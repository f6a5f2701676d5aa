// Stand-in for AutoMapper 4.x's static API (no served AutoMapper version has Mapper.CreateMap).
// Only the members the project calls: Mapper.CreateMap<TSource, TDestination>() with
// ForMember(dst => dst.X, opt => opt.MapFrom(src => ...)), and Mapper.Map for single objects
// and lists. A map copies the same-named public properties whose types fit (nested pairs that
// have a map of their own are mapped through it); ForMember's MapFrom replaces that for a member.
namespace AutoMapper
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    public interface IMemberConfigurationExpression<TSource>
    {
        void MapFrom<TMember>(Func<TSource, TMember> sourceMember);
    }

    public interface IMappingExpression<TSource, TDestination>
    {
        IMappingExpression<TSource, TDestination> ForMember(Expression<Func<TDestination, object>> destinationMember,
            Action<IMemberConfigurationExpression<TSource>> memberOptions);
    }

    public static class Mapper
    {
        private static readonly ConcurrentDictionary<Tuple<Type, Type>, TypeMap> Maps = new ConcurrentDictionary<Tuple<Type, Type>, TypeMap>();

        public static IMappingExpression<TSource, TDestination> CreateMap<TSource, TDestination>()
        {
            // Declaring a pair again adds to its map, as AutoMapper 4 does, instead of replacing it.
            return (TypeMap<TSource, TDestination>)Maps.GetOrAdd(Tuple.Create(typeof(TSource), typeof(TDestination)),
                _ => new TypeMap<TSource, TDestination>());
        }

        public static TDestination Map<TSource, TDestination>(TSource source) => (TDestination)Map(source, typeof(TSource), typeof(TDestination));

        public static TDestination Map<TDestination>(object source) => (TDestination)Map(source, source?.GetType() ?? typeof(object), typeof(TDestination));

        private static object Map(object source, Type sourceType, Type destinationType)
        {
            if (source == null) return null;
            if (Maps.TryGetValue(Tuple.Create(sourceType, destinationType), out var map)
                || Maps.TryGetValue(Tuple.Create(source.GetType(), destinationType), out map))
                return map.Map(source);

            var destinationElement = ElementType(destinationType);
            if (destinationElement != null && source is IEnumerable items && !(source is string))
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(destinationElement));
                var sourceElement = ElementType(sourceType) ?? typeof(object);
                foreach (var item in items) list.Add(Map(item, item?.GetType() ?? sourceElement, destinationElement));
                if (destinationType.IsArray)
                {
                    var array = Array.CreateInstance(destinationElement, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                return list;
            }

            if (destinationType.IsInstanceOfType(source)) return source;
            throw new InvalidOperationException($"Missing map from {sourceType.FullName} to {destinationType.FullName}.");
        }

        private static Type ElementType(Type type)
        {
            if (type == typeof(string)) return null;
            if (type.IsArray) return type.GetElementType();
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        internal static bool TryConvert(object value, Type targetType, out object result)
        {
            result = null;
            if (value == null) return !targetType.IsValueType || Nullable.GetUnderlyingType(targetType) != null;
            if (targetType.IsInstanceOfType(value)) { result = value; return true; }
            var underlying = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (underlying.IsInstanceOfType(value)) { result = value; return true; }
            if (underlying.IsEnum && (value is string || value.GetType().IsPrimitive))
            {
                result = value is string text ? Enum.Parse(underlying, text) : Enum.ToObject(underlying, value);
                return true;
            }
            if (underlying == typeof(string)) { result = value.ToString(); return true; }
            if (value is IConvertible && (underlying.IsPrimitive || underlying == typeof(DateTime) || underlying == typeof(decimal)))
            {
                result = Convert.ChangeType(value, underlying);
                return true;
            }
            if (Maps.ContainsKey(Tuple.Create(value.GetType(), targetType)) || (ElementType(targetType) != null && value is IEnumerable))
            {
                result = Map(value, value.GetType(), targetType);
                return true;
            }
            return false;
        }
    }

    internal abstract class TypeMap
    {
        public abstract object Map(object source);
    }

    internal sealed class TypeMap<TSource, TDestination> : TypeMap, IMappingExpression<TSource, TDestination>
    {
        private readonly Dictionary<string, Func<TSource, object>> custom = new Dictionary<string, Func<TSource, object>>();

        public IMappingExpression<TSource, TDestination> ForMember(Expression<Func<TDestination, object>> destinationMember,
            Action<IMemberConfigurationExpression<TSource>> memberOptions)
        {
            var body = destinationMember.Body is UnaryExpression unary ? unary.Operand : destinationMember.Body;
            var name = ((MemberExpression)body).Member.Name;
            var options = new MemberOptions();
            memberOptions(options);
            if (options.Resolver != null) custom[name] = options.Resolver;
            return this;
        }

        public override object Map(object source)
        {
            var destination = Activator.CreateInstance(typeof(TDestination));
            var sourceProperties = typeof(TSource).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name).ToDictionary(g => g.Key, g => g.First());

            foreach (var property in typeof(TDestination).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanWrite || property.GetIndexParameters().Length > 0) continue;
                object value;
                if (custom.TryGetValue(property.Name, out var resolver))
                {
                    try { value = resolver((TSource)source); }
                    catch (NullReferenceException) { value = null; }
                }
                else if (sourceProperties.TryGetValue(property.Name, out var sourceProperty))
                    value = sourceProperty.GetValue(source);
                else
                    continue;

                if (global::AutoMapper.Mapper.TryConvert(value, property.PropertyType, out var converted))
                    property.SetValue(destination, converted);
            }
            return destination;
        }

        private sealed class MemberOptions : IMemberConfigurationExpression<TSource>
        {
            public Func<TSource, object> Resolver { get; private set; }

            public void MapFrom<TMember>(Func<TSource, TMember> sourceMember) => Resolver = src => sourceMember(src);
        }
    }
}
