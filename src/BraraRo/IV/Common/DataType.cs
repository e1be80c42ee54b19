/*
 * Describes one supported value type T by its name and list flag, and creates fields and field
 * templates for that T. The public Get methods forward to protected virtual Create methods, so a
 * subclass can return other objects while callers keep the same entry points.
 */
using System;
using BraraRo.IV.RuntimeData;
using UnityEngine;

namespace BraraRo.IV.Common
{
    public class DataType<T> : IDataTypeDescription
    {
        /// <summary>
        /// 是否是列表类型
        /// </summary>
        public bool isList { get; }
        /// <summary>
        /// 类型名称
        /// </summary>
        public string name { get; private set; }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name"></param>
        /// <param name="isList"></param>
        public DataType(string name, bool isList = false)
        {
            this.name = name;
            this.isList = isList;
        }
        /// <summary>
        /// 数据类型
        /// </summary>
        public Type Type => typeof(T);
        /// <summary>
        /// 获得自定义字段
        /// </summary>
        /// <returns></returns>
        public ICustomField GetCustomField()
        {
            return CreateCustomField();
        }
        /// <summary>
        /// By default it returns a new CustomField&lt;T&gt; on each call.
        /// </summary>
        protected virtual ICustomField CreateCustomField()
        {
            return new CustomField<T>();
        }
        /// <summary>
        /// 获得自定义字段模版
        /// </summary>
        /// <returns></returns>
        public ICustomFieldTemplate GetCustomFieldTemplate()
        {
            return CreateCustomFieldTemplate();
        }
        protected virtual ICustomFieldTemplate CreateCustomFieldTemplate()
        {
            // The template starts with two empty strings and default(T): null for string,
            // resources and lists, 0 for float, false for bool, and all-zero vectors, colours and
            // quaternions.
            return new CustomFieldTemplate<T>("", "", default(T));
        }
    }
}
