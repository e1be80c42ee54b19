/*
 * Custom data: named sets of typed fields that a project, scene, object, timeline step or custom
 * animation item carries, each set made after a template that defines its fields (with defaults,
 * descriptions and, for enum fields, the options to choose from).
 */
namespace BraraRo.IV.RuntimeData
{
    using System;
    using System.Linq;
    using Common;

    public enum CustomFieldType
    {
        Common,
        Enum
    }

    public interface ICustomField
    {
        string Name { get; set; }

        object Value { get; set; }

        Type Type { get; }
    }

    public interface ICustomFieldTemplate
    {
        string Description { get; set; }

        ICustomField Define { get; }
    }

    public interface IEnumCustomFieldTemplate : ICustomFieldTemplate
    {
        ICustomField[] GetOptions();

        void SetOptions(ICustomField[] options);
    }

    public class CustomField<T> : ICustomField
    {
        public string Name { get; set; }

        public T TypedValue { get; set; }

        /// <summary>
        /// The value as an object; a value of another type (or null) sets the type's default.
        /// </summary>
        public object Value
        {
            get { return TypedValue; }
            set { TypedValue = value is T ? (T)value : default(T); }
        }

        public Type Type
        {
            get { return typeof(T); }
        }
    }

    public class CustomFieldTemplate<T> : ICustomFieldTemplate
    {
        private readonly CustomField<T> define = new CustomField<T>();

        public CustomFieldTemplate(string description, string name, T value)
        {
            Description = description;
            define.Name = name;
            define.TypedValue = value;
        }

        public string Description { get; set; }

        public ICustomField Define
        {
            get { return define; }
        }
    }

    /// <summary>
    /// A field template whose value is one of a fixed set of named options.
    /// </summary>
    public class EnumFieldTemplate<T> : CustomFieldTemplate<T>, IEnumCustomFieldTemplate
    {
        private ICustomField[] options = new ICustomField[0];

        public EnumFieldTemplate(string description, string name, T value) : base(description, name, value)
        {
        }

        public ICustomField[] GetOptions()
        {
            return options;
        }

        public void SetOptions(ICustomField[] options)
        {
            this.options = options ?? new ICustomField[0];
        }
    }

    public class CustomDataTemplate
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public ObservableList<ICustomFieldTemplate> Defines { get; } = new ObservableList<ICustomFieldTemplate>();
    }

    public class CustomData
    {
        public string Name { get; set; }

        public CustomDataTemplate Template { get; set; }

        public ObservableList<ICustomField> Fields { get; } = new ObservableList<ICustomField>();

        /// <summary>
        /// The field with that name, or null.
        /// </summary>
        public ICustomField GetCustomField(string name)
        {
            return Fields.FirstOrDefault(x => x.Name == name);
        }
    }
}
