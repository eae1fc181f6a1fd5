/*
 * Sets a UI text to the translation of its identifier in the current language, at start and
 * whenever LoadText is called again. An unknown identifier leaves the existing text in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxriRen.RightClick.Localization
{
    public class TextLoader : MonoBehaviour
    {
        public Text UiText;
        public string TextIdentifier;

        void Start()
        {
            LoadText();
        }

        public void LoadText()
        {
            if (!UiText) return;

            string text = Translation.GetText(TextIdentifier);
            if (text != null)
            {
                UiText.text = text;
            }
        }
    }
}
