/*
 * Pairs a palette listbox with a color-code input field. In the editor, the palette's options are
 * built from the colors text. The input field's text is the set's value, and any change to that
 * text raises onValueChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorSet : MonoBehaviour {
    [HideInInspector]
    public Listbox listboxPalette;
    [HideInInspector]
    public InputField inputColorCode;
    [HideInInspector]
    public ColorItem colorItemPrefab;
    public UnityEvent onValueChanged;

    // カラー文字列
    [TextArea(3,40)]
    public string colors = "#00000000,1";

    // public ======================================

    // 選択中の色をコードで取得/設定
    public string Value {
        get {
            return inputColorCode.text;
        }
        set {
            inputColorCode.text = value;
        }
    }

    // private ======================================

    // 編集後
    void OnValidate() {
        var options = new List<Dropdown.OptionData>();

        // 改行で分割
        var lines = colors.Replace("\r", string.Empty).Split('\n');
        foreach( var l in lines ) {
            var sp = l.Split(',');// 半角カンマで分割
            // 空行は途中登録作業しているだけだと思うので、実行時は無視
            if( sp[0] == string.Empty ) continue;

            // ドロップダウンのアイテムに登録
            options.Add(new Dropdown.OptionData() {
                image = null,
                text = l
            });
        }
        // The whole line, rate included, becomes the option text that Listbox later splits into
        // value and rate.
        listboxPalette.options.options = options;
    }

    void Awake() {
        // カラーコードのテキスト入力の値が変わったとき
        inputColorCode.onValueChanged.AddListener(value => {
            // 変更点を通知
            onValueChanged.Invoke();
        });
    }
}
