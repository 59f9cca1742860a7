/*
 * Builds toggle items from options at Awake and exposes the selected item's value as Value. When
 * targetInputField is set, the field's text drives the selection and a clicked item writes its
 * value into the field. On either path onValueChanged fires, and Randomize picks an item by
 * weight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// 子にListItemを持つ

public class Listbox : MonoBehaviour {
    public UnityEvent onValueChanged;

    // input field
    public InputField targetInputField;
    /// <summary>
    /// True while Value is assigned from code, so items switching on do not write back or raise
    /// onValueChanged.
    /// </summary>
    bool ignoreToggleEvent;

    // public =====================================

    // アイテムのテンプレート
    public ListItem itemTemplate;

    // text
    public Text itemText;

    // image
    public Image itemImage;

    // 選択肢
    public Dropdown.OptionDataList options;

    // ランダムで選ばれるデフォルト値
    public string defaultValue = string.Empty;

    // private =====================================

    List<ListItem> items = new List<ListItem>();

    // MonoBehaviour ===========================

    void Awake() {
        // inputfieldの入力をアイテムの選択に反映する
        if( targetInputField != null ) {
            targetInputField.onValueChanged.AddListener(value => {
                // 処理を止める(起動時にイベントが呼ばれる対策)
                ignoreToggleEvent = true;
                // アイテムの表示
                Value = value;
                // 処理を戻す
                ignoreToggleEvent = false;

                onValueChanged.Invoke();
            });
        }

        // テンプレートを表示中にする
        itemTemplate.gameObject.SetActive(true);

        // The template is active here, so each clone is active when instantiated. Its
        // ListItem.Awake, which caches Toggle, therefore runs inside Instantiate, before Value
        // reads item.Toggle.
        foreach( var d in options.options ) {
            // アイテムに値を設定
            itemTemplate.SetValueAndRandomRate(d.text);
            itemTemplate.icon = d.image;
            // アイテムにテキストを設定
            if( itemText != null ) {
                itemText.text = d.text;
            }
            // アイテムに画像を設定
            if( itemImage != null ) {
                itemImage.sprite = d.image;
            }

            // アイテムのオブジェクトをインスタンス化
            var item = Instantiate<ListItem>(itemTemplate,transform);
            item.gameObject.name = "Item: " + d.text;

            // アイテムのToggleに変化時のイベントを登録
            var toggle = item.GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(value => {
                // With a field, the write-back triggers the field listener, which reselects and
                // raises onValueChanged, so the event fires once on either path.
                if( value && !ignoreToggleEvent ) {
                    if( targetInputField != null ) {
                        targetInputField.text = Value;
                    } else {
                        onValueChanged.Invoke();
                    }
                }
            });
            
            toggle.isOn = false;
            toggle.group = GetComponent<ToggleGroup>();

            items.Add(item);
        }
        // ソース(テンプレート)を非表示
        itemTemplate.gameObject.SetActive(false);

        // 起動時にデフォルトを選ぶ
        ignoreToggleEvent = true;
        Value = defaultValue;
        ignoreToggleEvent = false;
    }

    // Value =========================================

    public string Value {
        get {
            // 選んでいるリストアイテムを返す
            var item = GetSelectedItem();
            if( item == null ) return defaultValue;

            return item.value;
        }
        // Every item whose value equals the argument is switched on and the rest off; a value no
        // item holds leaves none selected, so the getter falls back to defaultValue.
        set {
            // 同じ値があるアイテムを選択状態にする
            foreach( var item in items ) {
                item.Toggle.isOn = (item.value == value);
            }

        }
    }

    ListItem GetSelectedItem() {
        foreach( var item in items ) {
            // アイテムのToggleを取得
            var toggle = item.GetComponent<Toggle>();
            if( toggle == null ) continue;

            if( toggle.isOn ) {
                return item;
            }
        }
        return null;
    }

    // テンプレートのランダム率に従い、ランダムに選ぶ
    public void Randomize() {
        if( items.Count == 0 ) {
            return;
        }

        // A uniform pick is kept with probability randomRate. With rates 1 and 0.5, each round
        // keeps A half the time and B a quarter of the time, so A ends up chosen two thirds of the
        // time. Value is set without the flag, so the change propagates like a click.
        for( ;;) {
            // テンプレートをランダムに選ぶ
            var item = items[Random.Range(0,items.Count)];

            // 選ばれるとそのアイテムが選ばれる
            // 選ばれないとループを続ける
            if( Random.Range(0f,1f) <= item.randomRate ) {
                Value = item.value;
                break;
            }
        }
    }
}
