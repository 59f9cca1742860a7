using System;
using System.IO;
using UnityEngine;

public static class FileManager {
    /// <summary>
    /// Writes the screen as a PNG into Screenshots/, named by date and time; square takes the
    /// centred height x height part.
    /// </summary>
    public static void ScreenShot(bool square) {
        var height = Screen.height;
        var width = square ? height : Screen.width;

        // 画面を読み取る
        var texture = new Texture2D(width,height);
        texture.ReadPixels(new Rect((Screen.width - width) / 2,0,width,height),0,0);

        // PNGで保存
        var folder = Path.Combine(Directory.GetCurrentDirectory(),Folder.Screenshots.ToString());
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder,DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
        File.WriteAllBytes(path,texture.EncodeToPNG());
    }
}
