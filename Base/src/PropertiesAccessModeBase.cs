/*
 * Defines named access modes, each tagged with an OperationType, that describe how a device
 * property is read or written. The static constructor fills a shared table keyed by lower-cased
 * name. Strings convert implicitly to the registered instance, and blank or unknown names fall
 * back to a new None mode. Equality and hashing use only the lower-cased name, so a mode also
 * equals its own name string in any case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base
{
    public interface IPropertiesAccessMode
    {
        string Name { get; }
        OperationType OperationType { get; }
    }

    public abstract class PropertiesAccessModeBase : IPropertiesAccessMode
    {
        /// <summary>
        /// Shared by every mode. When several modes share a name, only the first one registered is
        /// kept.
        /// </summary>
        private static readonly Dictionary<string, IPropertiesAccessMode> RegisteredValues;

        public string Name { get; private set; }
        public OperationType OperationType { get; protected set; }

        static PropertiesAccessModeBase()
        {
            RegisteredValues = new Dictionary<string, IPropertiesAccessMode>();

            RegisterAccessMode(new PropertiesAccessModeNone());
            RegisterAccessMode(new PropertiesAccessModeDirect());
            RegisterAccessMode(new PropertiesAccessModeIndirect());
            RegisterAccessMode(new ReadOnlyAccess());
            RegisterAccessMode(new WriteOnlyAccess());
            // Registered with a null read property and an empty list. Converting the name string
            // returns these same instances, not new ones carrying a payload.
            RegisterAccessMode(new WriteAndThenReadAccess(null));
            RegisterAccessMode(new ReadMultipleOffsetsAccess());
            RegisterAccessMode(new WriteThenReadMultiplePropertiesAccess(Enumerable.Empty<DeviceInfoProperty>()));
        }

        public static void RegisterAccessMode(IPropertiesAccessMode accessMode)
        {
            // Lower-casing matches the lookup in the string conversion, even for an
            // IPropertiesAccessMode whose Name is not already lower case. A name already present
            // is ignored without error.
            var key = accessMode.Name.ToLower();

            if (!RegisteredValues.ContainsKey(key))
                RegisteredValues.Add(key, accessMode);
        }

        public static void RegisterAccessModes(IEnumerable<IPropertiesAccessMode> accessModes)
        {
            foreach (var mode in accessModes)
            {
                RegisterAccessMode(mode);
            }
        }

        protected PropertiesAccessModeBase(string name, OperationType operationType)
        {
            // For example, "ReadOnlyAccess" is stored as "readonlyaccess", which is what ToString
            // and the string conversion return.
            Name = name.ToLower();
            OperationType = operationType;
        }

        protected PropertiesAccessModeBase(string name)
            : this(name, OperationType.Unknown)
        {
        }

        public override bool Equals(object obj)
        {
            // Compares a string argument without regard to case, so Equals("DIRECT") is true for
            // the direct mode.
            if (obj is string)
            {
                return Name == obj.ToString().ToLower();
            }
            var other = obj as PropertiesAccessModeBase;
            return other != null && Name == other.Name;
        }

        protected bool Equals(PropertiesAccessModeBase other)
        {
            return Name == other.Name;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        /// <summary>
        /// Reads accessMode.Name, so converting a null mode throws NullReferenceException.
        /// </summary>
        public static implicit operator string(PropertiesAccessModeBase accessMode)
        {
            return accessMode.Name;
        }

        /// <summary>
        /// For example, "Indirect" is lower-cased, found, and returns the registered
        /// PropertiesAccessModeIndirect. A blank string or "Foo" returns a new
        /// PropertiesAccessModeNone each time.
        /// </summary>
        public static implicit operator PropertiesAccessModeBase(string accessModeName)
        {
            if (string.IsNullOrWhiteSpace(accessModeName))
            {
                return new PropertiesAccessModeNone();
            }
            IPropertiesAccessMode result;
            if (!RegisteredValues.TryGetValue(accessModeName.ToLower(), out result))
            {
                return new PropertiesAccessModeNone();
            }
            // This cast throws InvalidCastException if the entry under this name is an
            // IPropertiesAccessMode that does not derive from this class.
            return (PropertiesAccessModeBase) result;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class PropertiesAccessModeNone : PropertiesAccessModeBase
    {
        public PropertiesAccessModeNone()
            : base("None", OperationType.Unknown)
        {
        }
    }

    public class PropertiesAccessModeDirect : PropertiesAccessModeBase
    {
        public PropertiesAccessModeDirect()
            : base("Direct")
        {
        }
    }

    public class ReadOnlyAccess : PropertiesAccessModeBase
    {
        public ReadOnlyAccess()
            : base("ReadOnlyAccess", OperationType.Read)
        {
        }
    }

    public class ReadMultipleOffsetsAccess : PropertiesAccessModeBase
    {
        public ReadMultipleOffsetsAccess()
            : base("ReadMultipleOffsetsAccess", OperationType.Read)
        {
        }
    }

    public class WriteOnlyAccess : PropertiesAccessModeBase
    {
        public WriteOnlyAccess()
            : base("WriteOnlyAccess", OperationType.Write)
        {
        }
    }

    public class WriteAndThenReadAccess : PropertiesAccessModeBase
    {
        public DeviceInfoProperty ReadProperty { get; private set; }

        public WriteAndThenReadAccess(DeviceInfoProperty readProperty)
            : base("WriteAndThenReadAccess", OperationType.WriteAndRead)
        {
            ReadProperty = readProperty;
        }
    }

    /// <summary>
    /// Uses WriteAndRead like WriteAndThenReadAccess. The static constructor does not register it,
    /// so its name converts to None unless RegisterAccessMode is called with an instance.
    /// </summary>
    public class WriteThenReadUntilConditionSatisfied : PropertiesAccessModeBase
    {
        public DeviceInfoProperty ReadProperty { get; private set; }

        public WriteThenReadUntilConditionSatisfied(DeviceInfoProperty readProperty)
            : base("WriteThenReadUntilConditionSatisfiedAccess", OperationType.WriteAndRead)
        {
            ReadProperty = readProperty;
        }
    }

    public class WriteThenReadMultiplePropertiesAccess : PropertiesAccessModeBase
    {
        private readonly List<DeviceInfoProperty> _propertiesToBeRead;

        public IEnumerable<DeviceInfoProperty> PropertiesToBeRead
        {
            get { return _propertiesToBeRead; }
        }

        public WriteThenReadMultiplePropertiesAccess(IEnumerable<DeviceInfoProperty> propertiesToBeRead)
            : base("WriteThenReadMultiplePropertiesAccess", OperationType.WriteAndReadMultipleProperties)
        {
            // Copies the input into a list this object owns, so AddProperty can extend it. A null
            // argument throws.
            _propertiesToBeRead = new List<DeviceInfoProperty>(propertiesToBeRead);
        }

        public void AddProperty(DeviceInfoProperty readProperty)
        {
            _propertiesToBeRead.Add(readProperty);
        }
    }

    /// <summary>
    /// Direct falls back to Unknown, while Indirect is WriteAndRead.
    /// </summary>
    public class PropertiesAccessModeIndirect : PropertiesAccessModeBase
    {
        public PropertiesAccessModeIndirect()
            : base("Indirect", OperationType.WriteAndRead)
        {
        }
    }
}
