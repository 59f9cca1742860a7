/*
 * Splits each dropdown option written as "Japanese;English" and keeps the half that matches
 * OS.Lang, then redraws the caption.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownLocalizer : MonoBehaviour {

    void Start() {
        // ドロップダウンの取得
        var dl = GetComponent<Dropdown>();

        // Options with no semicolon, or with more than one, are left as they are.
        foreach( var o in dl.options ) {
            var sp = o.text.Split(';');
            if( sp.Length == 2 ) {
                if( OS.Lang == SystemLanguage.Japanese ) {
                    o.text = sp[0];
                } else {
                    o.text = sp[1];
                }
            }
        }
        dl.RefreshShownValue();
    }
}
