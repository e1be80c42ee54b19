/*
 * Sets up a Standard-shader material's blending for its rendering mode, as Unity's material
 * inspector does: 0 opaque, 1 cutout, 2 fade, 3 transparent. UpdataMaterialBlend takes the mode
 * from the material's own "_Mode" value; a material without one is left as it is.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace SceneStudio
{
    /// <summary>
    /// SetupMaterialWithBlendMode stores the mode and picks one row of settings. Setup then writes
    /// that row to the material: the RenderType tag, the blend factors, depth writing, exactly one
    /// alpha keyword and the render queue.
    /// </summary>
    public static class MaterialHelper
    {
        public static void UpdataMaterialBlend(Material material)
        {
            if (material.HasProperty("_Mode"))
            {
                // The cast truncates the stored float, so 2.7 counts as mode 2.
                SetupMaterialWithBlendMode(material, (int)material.GetFloat("_Mode"));
            }
        }

        public static void SetupMaterialWithBlendMode(Material material, int blendMode)
        {
            // The mode is stored before the switch, so a number outside 0 to 3 is kept but changes
            // nothing else.
            material.SetFloat("_Mode", blendMode);
            switch (blendMode)
            {
                case 0:
                    // The empty tag clears the override, the null keyword turns all three keywords
                    // off, and queue -1 hands the queue back to the shader.
                    Setup(material, "", BlendMode.One, BlendMode.Zero, 1, null, -1);
                    break;
                case 1:
                    Setup(material, "TransparentCutout", BlendMode.One, BlendMode.Zero, 1, "_ALPHATEST_ON", (int)RenderQueue.AlphaTest);
                    break;
                case 2:
                    Setup(material, "Transparent", BlendMode.SrcAlpha, BlendMode.OneMinusSrcAlpha, 0, "_ALPHABLEND_ON", (int)RenderQueue.Transparent);
                    break;
                case 3:
                    Setup(material, "Transparent", BlendMode.One, BlendMode.OneMinusSrcAlpha, 0, "_ALPHAPREMULTIPLY_ON", (int)RenderQueue.Transparent);
                    break;
            }
        }

        static void Setup(Material material, string renderType, BlendMode src, BlendMode dst, int zWrite, string keyword, int renderQueue)
        {
            material.SetOverrideTag("RenderType", renderType);
            material.SetInt("_SrcBlend", (int)src);
            material.SetInt("_DstBlend", (int)dst);
            material.SetInt("_ZWrite", zWrite);
            // Every keyword other than the chosen one is disabled, so going from mode 2 to mode 1
            // leaves only _ALPHATEST_ON on.
            foreach (var k in new[] { "_ALPHATEST_ON", "_ALPHABLEND_ON", "_ALPHAPREMULTIPLY_ON" })
            {
                if (k == keyword) material.EnableKeyword(k);
                else material.DisableKeyword(k);
            }
            material.renderQueue = renderQueue;
        }
    }
}
