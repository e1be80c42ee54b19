/*
 * What the custom data type table says of one supported field type: its name in files, whether it
 * is a list, and how to make its field and field template.
 */
namespace BraraRo.IV.Common
{
    using System;
    using RuntimeData;

    public interface IDataTypeDescription
    {
        bool isList { get; }

        string name { get; }

        Type Type { get; }

        ICustomField GetCustomField();

        ICustomFieldTemplate GetCustomFieldTemplate();
    }
}
