/*
 * Binds an Image's sprite, color and fillAmount to view-model properties. Awake runs Init, which
 * is guarded against repeats. Init caches the Image and its starting sprite, then attaches an
 * update handler and a type filter to each binding. Each handler receives the bound value as
 * object and writes it to the Image only while the Image still exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObdaZa
{
    [RequireComponent(typeof(Image))]
    [AddComponentMenu("ObdaZa/UI/ImageBinder")]
    public class ImageBinder : BindingBase
    {
        protected bool isInit = false;
        protected Sprite original;
        protected Image target;
        /// <summary>
        /// Sprite this component built from a texture. It is destroyed before the next one is made,
        /// so at most one such sprite exists at a time.
        /// </summary>
        private Sprite createdSprite;
        [HideInInspector]
        public BindingInfo colorBinding = new BindingInfo
        {
            BindingName = "Color"
        };
        [HideInInspector]
        public BindingInfo spriteBinding = new BindingInfo
        {
            BindingName = "Sprite"
        };
       [HideInInspector]
        public BindingInfo fillValueBinding = new BindingInfo
        {
            BindingName = "FillValue"
        };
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
            target = GetComponent<Image>();
            original = target.sprite;
            spriteBinding.Action = new System.Action<object>(UpdateSprite);
            spriteBinding.Filters = BindingBase.BindingFilter.Properties;
            spriteBinding.FilterTypes = new System.Type[] { typeof(Texture2D), typeof(Sprite) };
            colorBinding.Action = new System.Action<object>(UpdateColor);
            colorBinding.Filters = BindingBase.BindingFilter.Properties;
            colorBinding.FilterTypes = new System.Type[] { typeof(Color) };
            fillValueBinding.Action = new System.Action<object>(UpdateFill);
            fillValueBinding.Filters = BindingBase.BindingFilter.Properties;
            fillValueBinding.FilterTypes = new System.Type[] { typeof(float) };
        }

        // Methods
        private void UpdateSprite(object arg)
        {
            // A null value leaves the current sprite in place rather than restoring the original.
            if (arg == null)
            {
                return;
            }
            if (target)
            {
                if (arg is Texture2D)
                {
                    Texture2D texture = (Texture2D)arg;
                    if (createdSprite)
                    {
                        Destroy(createdSprite);
                    }
                    // The sprite covers the whole texture, with its pivot at the bottom-left
                    // corner (Vector2.zero).
                    createdSprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
                    target.sprite = createdSprite;
                }
                else if (arg is Sprite)
                {
                    target.sprite = (Sprite)arg;
                }
                else
                {
                    // Any other type falls back to the sprite the Image had at Init.
                    target.sprite = original;
                }
            }
        }

        private void UpdateColor(object arg)
        {
            if (target)
            {
                // Unboxing needs exactly a boxed Color; the Color filter keeps other types out of
                // this binding.
                target.color = (Color)arg;
            }
        }
        private void UpdateFill(object arg)
        {
            if (target)
            {
                // The cast needs a boxed float; a boxed double or int would throw
                // InvalidCastException.
                target.fillAmount = (float)arg;
            }
        }
    }
}
