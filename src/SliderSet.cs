/*
 * Wraps a slider with a label that shows its value to one decimal, and passes slider changes on
 * through onValueChanged after the label updates.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// 一つのスライダー

public class SliderSet : MonoBehaviour {
    public UnityEvent onValueChanged;

    [HideInInspector]
    public Slider slider;
    [HideInInspector]
    public Text labelValue;
    [HideInInspector]
    public Text label;

    // MonoBehaviour ======================

    void OnValidate() {
        Refresh();
    }

    void Awake() {
        slider.onValueChanged.AddListener(value => {
            // 数値表示の更新
            Refresh();
            // 変更点を通知
            onValueChanged.Invoke();
        });
    }

    // Value ===============================

    public float Value {
        get {
            return slider.value;
        }
        set {
            // Assigning fires the slider's change event, so the label and onValueChanged follow
            // changes made in code too.
            slider.value = value;
        }
    }

    void Refresh() {
        labelValue.text = string.Format("{0:0.0}",Value);
    }

}
