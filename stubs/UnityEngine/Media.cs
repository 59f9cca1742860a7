// Stand-in for Unity's textures and microphone (not Unity). The screen shows only the main
// camera's background colour, as nothing is rendered; the microphone "hears" the 16-bit PCM WAV
// file named by the environment variable MICROPHONE, looping, 1/60 s a frame.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
    public struct Rect {
        public float x, y, width, height;

        public Rect(float x,float y,float width,float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Object {
        readonly Color[] pixels;

        public Texture2D(int width,int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public void ReadPixels(Rect source,int destX,int destY) {
            // Nothing is rendered, so the area is filled with the main camera's background colour
            // (black when there is no main camera) rather than the screen pixels Unity reads.
            var back = Camera.main == null ? new Color(0f,0f,0f) : Camera.main.backgroundColor;
            for( var y = 0; y < (int)source.height; y++ ) {
                for( var x = 0; x < (int)source.width; x++ ) {
                    pixels[(destY + y) * width + destX + x] = back;
                }
            }
        }

        public byte[] EncodeToPNG() {
            var raw = new MemoryStream();
            using( var z = new ZLibStream(raw,CompressionLevel.Fastest,true) ) {
                var row = new byte[1 + width * 4];
                // Rows are kept bottom up, PNG writes them top down.
                for( var y = height - 1; y >= 0; y-- ) {
                    for( var x = 0; x < width; x++ ) {
                        var c = pixels[y * width + x];
                        row[1 + x * 4] = Byte(c.r);
                        row[2 + x * 4] = Byte(c.g);
                        row[3 + x * 4] = Byte(c.b);
                        row[4 + x * 4] = Byte(c.a);
                    }
                    z.Write(row,0,row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header,0,(uint)width);
            BigEndian(header,4,(uint)height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png,"IHDR",header);
            Chunk(png,"IDAT",raw.ToArray());
            Chunk(png,"IEND",new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        static void BigEndian(byte[] b,int at,uint v) {
            for( var i = 0; i < 4; i++ ) b[at + i] = (byte)(v >> (24 - 8 * i));
        }

        static void Chunk(Stream s,string type,byte[] data) {
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body,0);
            data.CopyTo(body,4);
            var crc = 0xFFFFFFFFu;
            foreach( var b in body ) {
                crc ^= b;
                for( var k = 0; k < 8; k++ ) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            var n = new byte[8];
            BigEndian(n,0,(uint)data.Length);
            BigEndian(n,4,~crc);
            s.Write(n,0,4);
            s.Write(body);
            s.Write(n,4,4);
        }
    }

    public class AudioClip : Object {
        internal float[] data;
        public int frequency { get; internal set; }
        public int samples => data.Length;

        // Reads from offsetSamples on, going round the end of the clip.
        public bool GetData(float[] buffer,int offsetSamples) {
            for( var i = 0; i < buffer.Length; i++ ) buffer[i] = data[(offsetSamples + i) % data.Length];
            return true;
        }
    }

    public static class Microphone {
        static AudioClip clip;
        static short[] heard;
        static int rate, position;
        static long count;

        static string WavPath => Environment.GetEnvironmentVariable("MICROPHONE");

        public static string[] devices => string.IsNullOrEmpty(WavPath) ? new string[0] : new[] { Path.GetFileName(WavPath) };

        /// <summary>
        /// Unlike Unity, which records from the named device and stops at the clip's end when loop
        /// is false, this ignores deviceName and loop: the clip is filled only by Advance, which
        /// always wraps round.
        /// </summary>
        public static AudioClip Start(string deviceName,bool loop,int lengthSec,int frequency) {
            var wav = File.ReadAllBytes(WavPath);
            var channels = 1;
            // The WAV's chunks: "fmt " gives the channels and rate, "data" the samples.
            for( var at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav,at + 4) ) {
                var id = Encoding.ASCII.GetString(wav,at,4);
                if( id == "fmt " ) {
                    channels = BitConverter.ToInt16(wav,at + 10);
                    rate = BitConverter.ToInt32(wav,at + 12);
                } else if( id == "data" ) {
                    var n = Math.Min(BitConverter.ToInt32(wav,at + 4),wav.Length - at - 8) / 2 / channels;
                    heard = new short[n];
                    for( var i = 0; i < n; i++ ) heard[i] = BitConverter.ToInt16(wav,at + 8 + i * 2 * channels);
                }
            }
            clip = new AudioClip { data = new float[lengthSec * frequency], frequency = frequency };
            position = 0;
            count = 0;
            return clip;
        }

        public static int GetPosition(string deviceName) => position;

        // One frame of sound into the clip, resampled from the file's rate to the clip's.
        internal static void Advance() {
            if( clip == null || heard == null || heard.Length == 0 ) return;
            for( var i = 0; i < clip.frequency / 60; i++, count++ ) {
                clip.data[position] = heard[count * rate / clip.frequency % heard.Length] / 32768f;
                position = (position + 1) % clip.data.Length;
            }
        }
    }
}
