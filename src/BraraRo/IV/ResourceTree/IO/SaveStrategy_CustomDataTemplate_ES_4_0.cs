/*
 * Serves as the shared base for the template save strategies and supplies the field writer that
 * every concrete Save calls after the description and name. SaveCustomFields writes the field
 * count and then one record per field, using an enum layout or a common layout depending on the
 * field's runtime type.
 */
using System;
using BraraRo.IV.RuntimeData;
using BraraRo.IV.Common;
using UnityEngine;

namespace BraraRo.IV.ResourceTree.IO
{
    public abstract class SaveStrategy_CustomDataTemplate_ES_4_0<T> : SaveStrategy_ES<T> where T : IResourceNode
    {
        public SaveStrategy_CustomDataTemplate_ES_4_0(System.Uri uri) : base(uri)
        {

        }

        public virtual void SaveCustomFields(CustomDataTemplate customdatatemplate, ES2Writer writer)
        {        
            // The count comes first so a reader knows how many records follow; a template with no
            // fields writes only 0.
            writer.Write(customdatatemplate.Defines.Count);

            for(int i = 0; i < customdatatemplate.Defines.Count; ++i)
            {            
                var field = customdatatemplate.Defines[i];
                // An open generic type's Name carries the arity suffix (EnumFieldTemplate`1), so
                // any EnumFieldTemplate<X> matches whatever X is, while other types, subclasses
                // included, take the common branch.
                if(field.GetType().Name == typeof(EnumFieldTemplate<>).Name)
                {      
                    // An enum record holds the Enum marker, type name, description, define name
                    // and default value, followed by the option count and each option's name and
                    // value.
                    writer.Write(CustomFieldType.Enum);
                    writer.Write(field.Define.Type.ToString());
                    writer.Write(field.Description);
                    writer.Write(field.Define.Name);
                    SaveUntypedValue(writer, field.Define.Type.ToString(), field.Define.Value);

                    ICustomField[] options = (field as IEnumCustomFieldTemplate).GetOptions();
                    writer.Write(options.Length);
                    for(int j = 0; j < options.Length; ++j)
                    {
                        writer.Write(options[j].Name);
                        // For an option of a type that is not supported, only its name is written
                        // and a warning is logged.
                        if(CustomDataTypeHelper.IsSubTypeSupported(options[j].Type))
                        {
                            SaveUntypedValue(writer, options[j].Type.ToString(), options[j].Value);
                        }
                        else
                        {
                            Debug.LogWarning("Unsupported type in custom field options");
                        }
                    }
                }
                else
                {                    
                    // A common record has the same leading values as an enum record but no option
                    // list.
                    writer.Write(CustomFieldType.Common);
                    writer.Write(field.Define.Type.ToString());
                    writer.Write(field.Description);
                    writer.Write(field.Define.Name);
                    SaveUntypedValue(writer, field.Define.Type.ToString(), field.Define.Value);
                }
            }
        }
    }
}
