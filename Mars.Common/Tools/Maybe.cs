using System;

namespace Mars.Common.Tools
{
    /// <summary>
    /// A value that may be missing; Do runs only when it is there.
    /// </summary>
    public struct Maybe<T>
    {
        public static readonly Maybe<T> Nothing = new Maybe<T>();

        public Maybe(T value)
        {
            Value = value;
            HasValue = value != null;
        }

        public T Value { get; }
        public bool HasValue { get; }

        public Maybe<T> Do(Action<T> action)
        {
            if (HasValue) action(Value);
            return this;
        }

        public static implicit operator Maybe<T>(T value) => new Maybe<T>(value);
    }
}
