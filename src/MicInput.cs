using UnityEngine;

/// <summary>
/// Records the first microphone into a looping clip and measures its loudness.
/// </summary>
public class MicInput : MonoBehaviour {
    public float sensitivity = 100f;

    // 音量を測るサンプル数
    public int sampleCount = 1024;

    string device;
    AudioClip clip;

    // マイクがなければfalse
    public bool StartRecord() {
        if( Microphone.devices.Length == 0 ) {
            return false;
        }
        device = Microphone.devices[0];
        clip = Microphone.Start(device,true,1,44100);
        return true;
    }

    /// <summary>
    /// Mean absolute amplitude of the latest sampleCount samples, times sensitivity.
    /// </summary>
    public float Loudness {
        get {
            if( clip == null ) return 0f;

            var data = new float[sampleCount];
            var position = Microphone.GetPosition(device) - sampleCount;
            clip.GetData(data,(position + clip.samples) % clip.samples);

            var sum = 0f;
            foreach( var s in data ) {
                sum += Mathf.Abs(s);
            }
            return sum / sampleCount * sensitivity;
        }
    }
}
