/*
 * SetUp creates a 512 by 512 render texture with a 16-bit depth buffer. It gives that same texture
 * to the dummy camera as its target and to the RawImage, so the image shows the camera's view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CymeRo.UI
{
    /// <summary>
    /// Камера манекена рисует в текстуру, которую показывает меню
    /// </summary>
    [AddComponentMenu("CymeRo/UI/Update Render Texture")]
    public class UIUpdateRenderTexture : MonoBehaviour
    {
        [HideInInspector] public RawImage renderSpriteDummy;
        [Tooltip("Камера манекена")] public Camera renderCamera;

        public void SetUp()
        {
            RenderTexture renderTexture = new RenderTexture(512, 512, 16);
            renderCamera.targetTexture = renderTexture;
            renderSpriteDummy.texture = renderTexture;
        }
    }
}
