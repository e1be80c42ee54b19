/*
 * Supplies the argument that a ButtonBinder on the same object sends with its click command.
 * GetValue picks its source by parameterType. It returns either the value of the member named by
 * parameterBinding, the binding context's DataInstance, or the staticParameter string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObdaZa
{
    [RequireComponent(typeof(ButtonBinder))]
    [AddComponentMenu("ObdaZa/UI/ButtonParameter")]
    public class ButtonParameter : BindingBase
    {
        // Nested Types
        public enum ParameterTypeEnum
        {
            Context,
            Static,
            Binding
        }

        // Fields
        protected bool isInit = false;
        protected Button target;
        /// <summary>
        /// Starts as Context, the enum's zero value, so without another setting GetValue returns
        /// Context.DataInstance.
        /// </summary>
        protected ParameterTypeEnum parameterType;
        [HideInInspector]
        public BindingInfo parameterBinding = new BindingInfo
        {
            BindingName = "Parameter"
        };
        public string staticParameter;

        // Methods
        protected void Awake()
        {
            Init();
        }

        public override void Init()
        {
            if (isInit)
            {
                return;
            }
            isInit = true;
            parameterBinding.Filters = BindingBase.BindingFilter.Properties;
            // ShouldShow gets a check that is true only in Binding mode, the one mode that reads
            // this binding.
            parameterBinding.ShouldShow = new System.Func<bool>(HasParamaterBinding);
        }

        public object GetValue()
        {
            switch (parameterType)
            {
                case ParameterTypeEnum.Binding:
                    return GetValue(parameterBinding.MemberName);
                case ParameterTypeEnum.Context:
                    return Context.DataInstance;
                case ParameterTypeEnum.Static:
                    return staticParameter;
            }
            // Reached only for a value outside the three enum members.
            return null;
        }

        private bool HasParamaterBinding()
        {
            return parameterType == ParameterTypeEnum.Binding;
        }
    }
}
