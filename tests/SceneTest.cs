using System;
using System.IO;
using Spine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scene "main" as a user does, with the prefs, clipboard and statics that the
/// jobs touch cleared first.
/// </summary>
public abstract class SceneTest : IDisposable {
    protected readonly StringWriter errors = new StringWriter();

    protected SceneTest() {
        PlayerPrefs.DeleteAll();
        GUIUtility.systemCopyBuffer = string.Empty;
        OS.forceEnglish = false;
        Environment.SetEnvironmentVariable("MICROPHONE",null);
        Console.SetError(errors);
    }

    // tweak changes the built scene before it loads.
    protected void Start(Action tweak = null) {
        Player.Load(() => {
            MainScene.Build();
            tweak?.Invoke();
        });
        Player.Frame();
    }

    public void Dispose() {
        Player.Quit();
    }

    // One command, then a frame.
    protected string Do(string command) {
        var output = new StringWriter();
        Program.Run(command,output);
        Player.Frame();
        return output.ToString().Trim();
    }

    protected static Design Design => SpineController.main.GetComponent<DorvorixDesignable>().Design;
    protected static Skeleton Skeleton => SpineController.main.sa.Skeleton;
    protected static Animator Animator => SpineController.main.animator;
    protected static string Attachment(string slot) => Skeleton.FindSlot(slot).Attachment?.Name;

    protected static Color SlotColor(string slot) {
        var s = Skeleton.FindSlot(slot);
        return new Color(s.R,s.G,s.B,s.A);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
