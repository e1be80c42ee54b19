/*
 * Holds the field-list reader that the object and animation template loaders share.
 * LoadCustomFields reads a count and then one record per field, and turns each record into a field
 * template added to the resource's CustomDataTemplate.Defines, so callers must create that
 * template first.
 */
using BraraRo.IV.Common;
using BraraRo.IV.RuntimeData;
using System;
using UnityEngine;
namespace BraraRo.IV.ResourceTree.IO
{
    public abstract class LoadStrategy_CustomDataTemplate_ES_4_0<T> : LoadStrategy_ES<T> where T : IResourceNode
    {
        public LoadStrategy_CustomDataTemplate_ES_4_0(Uri uri) : base(uri)
        {

        }

        /// <summary>
        /// Each record holds the field kind, the type name, the description and the name, then a
        /// value read by ReadUntypedValue with the type name. An Enum record is followed by an
        /// option count and name-value pairs. A count of zero adds nothing.
        /// </summary>
        public virtual void LoadCustomFields(CustomDataTemplateResource resource, ES2Reader reader, ContainerNode root)
        {
            var fieldCount = reader.Read<int>();
            for (int i = 0; i < fieldCount; ++i)
            {
                var fieldType = reader.Read<CustomFieldType>();
                var fieldTypeName = reader.Read<string>();
                var fieldDescription = reader.Read<string>();
                var fieldName = reader.Read<string>();
                // The value is read before the kind is examined, so a record of any other kind is
                // still consumed from the stream but adds nothing.
                var fieldValue = ReadUntypedValue(reader, fieldTypeName, root, null);
                if (fieldType == CustomFieldType.Common)
                {
                    var fieldTemplate = CustomDataTypeHelper.GetCustomFieldTemplate(fieldTypeName);
                    fieldTemplate.Description = fieldDescription;
                    fieldTemplate.Define.Name = fieldName;
                    fieldTemplate.Define.Value = fieldValue;
                    resource.CustomDataTemplate.Defines.Add(fieldTemplate);
                }
                else if (fieldType == CustomFieldType.Enum)
                {
                    // The enum template is built by reflection as EnumFieldTemplate of the type
                    // that the named custom field reports, with two empty strings and null passed
                    // to its constructor.
                    var fieldTemplate = (ICustomFieldTemplate)Activator.CreateInstance(typeof(EnumFieldTemplate<>).MakeGenericType(CustomDataTypeHelper.GetCustomField(fieldTypeName).Type), "", "", null);
                    fieldTemplate.Description = fieldDescription;
                    fieldTemplate.Define.Name = fieldName;
                    fieldTemplate.Define.Value = fieldValue;
                    var count = reader.Read<int>();
                    var fields = new ICustomField[count];
                    for (int n = 0; n < count; ++n)
                    {
                        // Each option stores its name before its value, the reverse of the field
                        // record, and gets a fresh field instance from the helper.
                        string name = reader.Read<string>();
                        object value = ReadUntypedValue(reader, fieldTypeName, root, null);
                        var field = CustomDataTypeHelper.GetCustomField(fieldTypeName);
                        field.Value = value;
                        field.Name = name;
                        fields[n] = field;
                    }

                    (fieldTemplate as IEnumCustomFieldTemplate).SetOptions(fields);
                    resource.CustomDataTemplate.Defines.Add(fieldTemplate);
                }
            }
        }
    }
}
