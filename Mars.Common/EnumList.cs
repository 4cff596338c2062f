using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace Mars.Common
{
    /// <summary>
    /// An enum value with the text a list shows for it.
    /// </summary>
    public class EnumItem<T> where T : struct
    {
        public EnumItem(T enumParameter, string description)
        {
            EnumParameter = enumParameter;
            Description = description;
        }

        public T EnumParameter { get; }
        public string Description { get; }
        public override string ToString() => Description;
    }

    public static class EnumList<T> where T : struct
    {
        /// <summary>
        /// One item per value, described by the resource "TypeName_Value", or by the value's name
        /// where the resources have none.
        /// </summary>
        public static List<EnumItem<T>> GetEnumItemList(ResourceManager resources)
        {
            return Enum.GetValues(typeof(T)).Cast<T>()
                       .Select(value => new EnumItem<T>(value,
                           resources?.GetString(typeof(T).Name + "_" + value) ?? value.ToString()))
                       .ToList();
        }
    }
}
