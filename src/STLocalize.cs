/*
 * On Start, lets StringTable set the font on the label of this object and, when Key is set,
 * replaces the label text with that key's string.
 */
using UnityEngine;

public class STLocalize : MonoBehaviour {
    public string Key;

	// Use this for initialization
	void Start () {
        Localize();
	}

    public void Localize() {
        UILabel label = GetComponent<UILabel>();
        if (label == null) {
            Debug.LogError("STLocalize need a UILable Component!");
            return;
        }

        StringTable.Instance.ApplyCustomToLabel(label);
        if (string.IsNullOrEmpty(Key)) {
            return;
        }

        string text = StringTable.GetString(Key);
        label.text = text;
    }
}
