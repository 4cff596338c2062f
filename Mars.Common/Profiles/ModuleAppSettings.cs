using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;

namespace Mars.Common.Profiles
{
    /// <summary>
    /// Where a setting belongs: which kinds of settings a profile may carry.
    /// </summary>
    public enum SettingsType
    {
        Auto,
        Local,
        User,
        Application
    }

    /// <summary>
    /// The settings kinds that profiles store; an application narrows the list once at start.
    /// </summary>
    public static class UserProfileSettings
    {
        public static readonly List<SettingsType> AllowedTypes = new List<SettingsType>
        {
            SettingsType.Auto, SettingsType.Local, SettingsType.User, SettingsType.Application
        };
    }

    /// <summary>
    /// Names the properties of one settings class, checked by the compiler.
    /// </summary>
    public class PropertyList<T>
    {
        private readonly List<string> names = new List<string>();

        public PropertyList<T> Property<TValue>(Expression<Func<T, TValue>> property)
        {
            names.Add(((MemberExpression)property.Body).Member.Name);
            return this;
        }

        public string[] GetNames() => names.ToArray();
    }

    /// <summary>
    /// A module's part in the profiles: its settings object, which of its properties a profile
    /// keeps under which settings kind, and what to call when profiles change.
    /// </summary>
    public abstract class ModuleAppSettings
    {
        private readonly Dictionary<SettingsType, List<string>> configSettings = new Dictionary<SettingsType, List<string>>();

        public abstract string ModuleId { get; }
        public abstract ApplicationSettingsBase ModuleSettings { get; }
        public abstract Action<string> ProfileChangedCallback { get; }
        public abstract Action<string> ProfileUpdatedCallback { get; }
        public abstract Action ProfileSavingCallback { get; }
        public abstract Action LatestProfileModifiedCallback { get; }

        protected static PropertyList<T> PropertiesFor<T>() => new PropertyList<T>();

        protected void AddConfigSettings(string[] names, SettingsType type)
        {
            if (!configSettings.TryGetValue(type, out var list))
            {
                configSettings[type] = list = new List<string>();
            }
            list.AddRange(names);
        }

        /// <summary>
        /// The property names kept for the given kinds of settings.
        /// </summary>
        public IEnumerable<string> GetConfigSettings(IEnumerable<SettingsType> types) =>
            types.Where(configSettings.ContainsKey).SelectMany(t => configSettings[t]);
    }

    /// <summary>
    /// What a profile is made of.
    /// </summary>
    public interface IProfileInfo
    {
        string Name { get; }
        SettingsType[] Types { get; }
        DateTime Modified { get; }
    }
}
