/*
 * Two-way binding between an InputField and view-model members. Outgoing: edits flow through
 * onValueChanged into the member named by textBinding, and ending an edit sends the text as the
 * submit command. Incoming: values arrive through textBinding.Action, and enabledBinding.Action
 * sets whether the field is interactable. The two UpdateText overloads split these directions: the
 * string one is hooked to the field's event, and the object one to the binding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObdaZa
{
    [RequireComponent(typeof(InputField))]
    [AddComponentMenu("ObdaZa/UI/InputFieldBinder")]
    public class InputFieldBinder : BindingBase
    {
        protected bool isInit = false;
        protected float nextSound = 0f;
        protected InputField target;

        [HideInInspector]
        public BindingInfo enabledBinding = new BindingInfo
        {
            BindingName = "Enable",
            Filters = BindingBase.BindingFilter.Properties,
            FilterTypes = new System.Type[] { typeof(bool) }
        };
        [HideInInspector]
        public BindingInfo submitBinding = new BindingInfo
        {
            BindingName = "Submit",
            Filters = BindingBase.BindingFilter.Commands
        };
        [HideInInspector]
        public BindingInfo textBinding = new BindingInfo
        {
            BindingName = "Text"
        };
        public float soundLag = 0.5f;
        public AudioClip typeSound;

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
            // The first sound time is one soundLag after initialization.
            nextSound = Time.time + soundLag;
            target = GetComponent<InputField>();
            target.onEndEdit.AddListener(new UnityEngine.Events.UnityAction<string>(this.SubmitText));
            // The UnityAction<string> delegate resolves to the string overload, so typing writes
            // to the model.
            target.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<string>(this.UpdateText));
            textBinding.Filters = BindingBase.BindingFilter.Properties;
            textBinding.FilterTypes = new System.Type[] { typeof(string) };
            // Action<object> resolves to the object overload, which writes model values into the
            // field.
            textBinding.Action = new System.Action<object>(UpdateText);
            enabledBinding.Action = new System.Action<object>(UpdateState);
        }

        private void SubmitText(string text)
        {
            // Null or empty text never reaches the submit command, so leaving an empty field sends
            // nothing.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            SetValue(submitBinding.MemberName, text);
        }

        // Methods
        private void UpdateState(object arg)
        {
            target.interactable = (bool)arg;
        }

        private void UpdateText(string text)
        {
            SetValue(textBinding.MemberName, text);
        }

        private void UpdateText(object arg)
        {
            if (target)
            {
                if (arg != null)
                {
                    // Non-string values are shown through ToString, so 42 becomes "42"; null
                    // clears the field.
                    target.text = arg.ToString();
                }
                else
                {
                    target.text = string.Empty;
                }
            }
        }
    }
}
