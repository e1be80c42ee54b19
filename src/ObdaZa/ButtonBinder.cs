/*
 * Connects a Unity Button to bound view-model members. A click invokes the command named by
 * OnClickBinding. Pointer down writes true and pointer up writes false to the member named by
 * isPressedBinding. Awake runs Init, which is guarded by isInit so repeat calls do nothing. Init
 * caches the Button and an optional ButtonParameter on the same object and hooks Call to onClick.
 * The command's argument comes from that ButtonParameter, or is null when there is none.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ObdaZa
{
    [RequireComponent(typeof(Button))]
    [AddComponentMenu("ObdaZa/UI/ButtonBinder")]
    public class ButtonBinder : BindingBase, IPointerDownHandler, IPointerUpHandler
    {
        protected bool isInit = false;
        protected Button target;
        protected ButtonParameter parameter;
        [HideInInspector]
        public BindingInfo enableBinding = new BindingInfo
        {
            BindingName = "Enable",
            Filters = BindingBase.BindingFilter.Properties,
            FilterTypes = new System.Type[] { typeof(bool) },
        };
        [HideInInspector]
        public BindingInfo OnClickBinding = new BindingInfo
        {
            BindingName = "OnClick",
            Filters = BindingBase.BindingFilter.Commands
        };
        [HideInInspector]
        public BindingInfo isPressedBinding = new BindingInfo
        {
            BindingName = "IsPressed",
            Filters = BindingBase.BindingFilter.Properties,
            FilterTypes = new System.Type[] {typeof(bool)},
        };
		/// <summary>
		/// When this is set, only the second of two clicks within 0.2 seconds issues the command.
		/// </summary>
		public bool doubleClick;
		private float lasthit;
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
            target = GetComponent<Button>();
            parameter = GetComponent<ButtonParameter>();
            target.onClick.AddListener(new UnityEngine.Events.UnityAction(this.Call));
        }

        public void Call()
        {
			if (!target.IsInteractable ())
				return;
			if (doubleClick) {
				// Example: a click at 5.0 s stores 5.0. A click at 5.15 s satisfies 5.0 + 0.2 >
				// 5.15, so it fires and lasthit resets to 0, and a third click starts a new pair.
				// A click at 5.3 s would instead just become the new first click.
				if (lasthit + 0.2f > Time.time) {
					lasthit = 0;
					SetValue (OnClickBinding.MemberName, (parameter == null) ? null : parameter.GetValue ());
				} else {
					lasthit = Time.time;
				}
			} else {
				SetValue(OnClickBinding.MemberName, (parameter == null) ? null : parameter.GetValue());
			}

        }

        // Methods
        public void OnPointerDown(PointerEventData eventData)
        {
            // Pressed state is reported only while the button is interactable, so pressing a
            // disabled button leaves the bound value unchanged.
            if (target.interactable)
            {
                SetValue(isPressedBinding.MemberName, true);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (target.interactable)
            {
                SetValue(isPressedBinding.MemberName, false);
            }
        }

        private void UpdateState(object arg)
        {
            target.interactable = (bool) arg;
        }
    }
}
