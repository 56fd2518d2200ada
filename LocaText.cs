/*
 * On Awake, fills the sibling Text with the localized string for id and the font for fontType,
 * skipping either when it is unset, then disables itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class LocaText : MonoBehaviour {

    public string id;
    public FontType fontType;

    void Awake () {
        Text _text = GetComponent<Text>();
        if (_text == null) {
            Debug.LogError("LocaText: no text component found in " + gameObject.name);
            return;
        }
        if (!string.IsNullOrEmpty(id)) {
            _text.text = LocaManager.GetString(id);    
        }
        if (fontType != FontType.undef) {
            _text.font = FontManager.GetFont(fontType);
        }
        // Nothing more runs after this one-time setup.
        enabled = false;
    }
}
