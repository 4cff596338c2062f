namespace Mars.inPhoto.Core
{
    using System;

    /// <summary>
    /// Marks a class that the container registers by scanning its assembly, as each of its
    /// interfaces.
    /// </summary>
    public interface IService
    {
    }

    /// <summary>
    /// How the classes of a service are registered: also as themselves, and as one instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public class ServiceMetaAttribute : Attribute
    {
        public bool RegisterSelf { get; set; }
        public bool Shared { get; set; }
    }

    /// <summary>
    /// Registers a class as <see cref="Service"/> keyed by <see cref="Key"/> (a type), so a
    /// factory can pick the implementation for a given key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceKeyAttribute : Attribute
    {
        public Type Key { get; set; }
        public Type Service { get; set; }
    }
}
