using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the microphone level as a gauge; the mouth opens at threshold and above.
/// </summary>
public class MicGauge : MonoBehaviour {
    public GameObject micNotFound;
    public Image imageGauge;
    public float threshold = 0.5f;

    float rate;

    // 0～1
    public float Rate {
        get {
            return rate;
        }
        set {
            rate = Mathf.Clamp01(value);
            imageGauge.fillAmount = rate;
        }
    }

    public bool MouthOpening {
        get {
            return Rate >= threshold;
        }
    }
}
