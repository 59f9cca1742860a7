/*
 * Once at Start, replaces the sibling Text with english unless OS.Lang is Japanese, in which case
 * the designed text stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelLocalizer : MonoBehaviour {

    // 英語
    public string english = string.Empty;
    
    void Start() {
        if( OS.Lang != SystemLanguage.Japanese ) {
            GetComponent<Text>().text = english;
        }
    }
}
