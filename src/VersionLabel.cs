/*
 * Shows "Ver." followed by the text asset's contents, both in the editor and at Start; with no
 * asset, the label is left alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionLabel : MonoBehaviour {
    public TextAsset taVersion;

    void OnValidate() {
        Apply();
    }

    void Start() {
        Apply();
    }

    void Apply() {
        if( taVersion != null ) {
            GetComponent<Text>().text = "Ver." + taVersion.text;
        }
    }
}
