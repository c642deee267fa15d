// Stand-in for LiveCharts' mappers (LiveCharts.Configurations), written from this program's calls.
using System;
using System.Windows;

namespace LiveCharts.Configurations
{
    public static class Mappers
    {
        /// <summary>A mapper giving each value of type T its X and Y.</summary>
        public static CartesianMapper<T> Xy<T>() => new CartesianMapper<T>();
    }

    internal interface IPointMapper
    {
        Point Map(object value, int index);
    }

    public class CartesianMapper<T> : IPointMapper
    {
        private Func<T, int, double> _x = (value, index) => index;
        private Func<T, int, double> _y = (value, index) => index;

        public CartesianMapper<T> X(Func<T, double> predicate) => X((value, index) => predicate(value));

        public CartesianMapper<T> X(Func<T, int, double> predicate)
        {
            _x = predicate;
            return this;
        }

        public CartesianMapper<T> Y(Func<T, double> predicate) => Y((value, index) => predicate(value));

        public CartesianMapper<T> Y(Func<T, int, double> predicate)
        {
            _y = predicate;
            return this;
        }

        Point IPointMapper.Map(object value, int index) => new Point(_x((T)value, index), _y((T)value, index));
    }
}
