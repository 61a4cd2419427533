/*
 * Switches the text components on a GameObject to one shared font loaded from Resources, either
 * automatically from Start or by calling ChangeFonts directly on any object.
 */
using UnityEngine;

namespace Project.Common
{
    public class LanguageTextFonts : MonoBehaviour
    {
        /// <summary>
        /// Static, so the font and material load once and every caller shares them.
        /// </summary>
        static Font font;
        static Material material;


        // Start is called before the first frame update
        public void Start()
        {
            ChangeFonts(gameObject);
        }

        public static void ChangeFonts(GameObject obj)
        {
            if (font == null)
            {
                font = Resources.Load<Font>("Font/FOT-UDKakugo/FOT-UDKakugo_SmallPr6-R");
            }

            // Only the given object is changed, not its children. If it has a UI Text, that wins
            // and the TextMesh branch is skipped.
            if (obj.GetComponent<UnityEngine.UI.Text>())
            {
                obj.GetComponent<UnityEngine.UI.Text>().font = font;
                return;
            }

            if (obj.GetComponent<TextMesh>())
            {
                obj.GetComponent<TextMesh>().font = font;

                if (material == null)
                {
                    material = Resources.Load<Material>("Font/FOT-UDKakugo/FOT-UDKakugo_SmallPr6-R");
                }

                // A TextMesh draws through its MeshRenderer, so the font's material is assigned
                // there as well.
                obj.GetComponent<MeshRenderer>().material = material;
            }
        }
    }
}
