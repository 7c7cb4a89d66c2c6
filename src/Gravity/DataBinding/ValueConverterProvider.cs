/*
 * Turns converter names set on prefabs into IValueConverter instances, held by a process-wide
 * instance created on first use. A lookup first checks explicit registrations. On a miss, a
 * one-time reflection scan of all loaded assemblies supplies the concrete converter types that
 * carry ValueConversionAttribute with AutoRegister set and have a public parameterless
 * constructor, keyed by simple type name. An auto type is instantiated on its first request and
 * cached with the registrations, so later lookups return that same instance until Register
 * replaces it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// The converters by name, for binders whose converter is named on the prefab.
    /// </summary>
    public class ValueConverterProvider
    {
        private static ValueConverterProvider instance;

        public static ValueConverterProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ValueConverterProvider();
                }

                return instance;
            }
        }

        private readonly Dictionary<string, IValueConverter> converters = new Dictionary<string, IValueConverter>();
        /// <summary>
        /// This stays null until the first lookup that misses the registrations. It is then filled
        /// once and never rebuilt, so assemblies loaded later are not scanned.
        /// </summary>
        private Dictionary<string, Type> autoConverterTypes;

        public void Register(string name, IValueConverter converter)
        {
            if (string.IsNullOrEmpty(name) || converter == null)
            {
                // Empty names and null converters are ignored without any error.
                return;
            }

            // A later Register under the same name replaces the earlier converter, including one
            // created from an auto type.
            converters[name] = converter;
        }

        /// <summary>Removes the converter registered under name, if it is that converter.</summary>
        public void Unregister(string name, IValueConverter converter)
        {
            IValueConverter current;
            // The reference check lets a caller remove only the converter it registered. If
            // another converter has since taken that name, the call leaves it in place.
            if (name != null && converters.TryGetValue(name, out current) && ReferenceEquals(current, converter))
            {
                converters.Remove(name);
            }
        }

        /// <summary>
        /// The converter registered under name; a [ValueConversion(true)] class of that name is created
        /// and registered on first use. Null (with a warning) when there is none.
        /// </summary>
        public IValueConverter GetValueConverter(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            IValueConverter converter;
            if (converters.TryGetValue(name, out converter))
            {
                return converter;
            }

            Type type;
            if (GetAutoConverterTypes().TryGetValue(name, out type))
            {
                // The new instance is stored under its name, so Activator runs once per name and
                // every binder asking for that name shares the same object.
                converter = (IValueConverter)Activator.CreateInstance(type);
                converters[name] = converter;
                return converter;
            }

            Debug.LogWarning("ValueConverter not found: " + name);
            return null;
        }

        private Dictionary<string, Type> GetAutoConverterTypes()
        {
            if (autoConverterTypes != null)
            {
                return autoConverterTypes;
            }

            autoConverterTypes = new Dictionary<string, Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // When some types fail to load, GetTypes throws, and the exception's Types
                    // array holds the loadable types with null in place of the others; the null
                    // test below skips those.
                    types = e.Types;
                }

                foreach (Type type in types)
                {
                    if (type == null || type.IsAbstract || !typeof(IValueConverter).IsAssignableFrom(type))
                    {
                        continue;
                    }

                    ValueConversionAttribute attribute = (ValueConversionAttribute)Attribute.GetCustomAttribute(type, typeof(ValueConversionAttribute));
                    if (attribute != null && attribute.AutoRegister && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        // The key is the simple name without the namespace, so when two auto
                        // converters share a class name, the one scanned last wins.
                        autoConverterTypes[type.Name] = type;
                    }
                }
            }

            return autoConverterTypes;
        }
    }
}
