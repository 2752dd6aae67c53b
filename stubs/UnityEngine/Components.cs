// Stand-in for Unity's assets and non-UI components (headless: nothing is drawn or heard): Camera, AudioSource, Animation, SpriteRenderer, Sprite, Texture2D, TextAsset, AudioClip.
using System;
using System.IO;
using System.Text;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// Any enabled camera found in the scene or kept objects is returned, and tags are never
		/// checked, unlike Unity, which returns only an enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { foreach (var c in Engine.FindAll<Camera>(false)) if (c.enabled) return c; return null; } }
		// The Player lays the Canvas out so that world units are screen pixels.
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}

	public sealed class AudioSource : Behaviour
	{
		bool FPaused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; FPaused = false; }
		public void Stop() { isPlaying = false; FPaused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; FPaused = true; } }
		public void UnPause() { if (FPaused) { isPlaying = true; FPaused = false; } }
		// As in Unity, the source is playing while a one-shot sounds (clips here have no length: until Stop).
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) { isPlaying = true; FPaused = false; } }
	}

	public sealed class Animation : Behaviour
	{
		/// <summary>
		/// Nothing is played here and true is always returned, even with no clip, whereas Unity
		/// returns false when no animation can be played.
		/// </summary>
		public bool Play() => true;
	}

	public sealed class SpriteRenderer : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public sealed class TextAsset : Object
	{
		readonly byte[] FBytes;
		internal TextAsset(byte[] bytes) { FBytes = bytes; }
		public string text => DecodeText(FBytes);

		internal static string DecodeText(byte[] b)
		{
			if (b == null) return "";
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { }
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };

		internal static Sprite Placeholder(string path)
		{
			var t = new Texture2D(2, 2) { name = path };
			return new Sprite { texture = t, rect = new Rect(0, 0, 2, 2), name = path };
		}
	}

	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int FWidth, FHeight;
		public int width => FWidth;
		public int height => FHeight;
	}

	// Pixels are RGBA bytes, row 0 at the bottom as in Unity.
	public sealed class Texture2D : Texture
	{
		internal byte[] FData;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => Resize(width, height, new byte[Math.Max(0, width * height * 4)]);

		internal void Resize(int width, int height, byte[] data) { FWidth = width; FHeight = height; FData = data; }

		public Color GetPixel(int x, int y)
		{
			if (FWidth == 0 || FHeight == 0) return Color.clear;
			// Out-of-range coordinates are always clamped to the edge pixel, whereas Unity clamps
			// or repeats them according to the texture's wrap mode.
			x = Math.Clamp(x, 0, FWidth - 1);
			y = Math.Clamp(y, 0, FHeight - 1);
			int i = (y * FWidth + x) * 4;
			return new Color(FData[i] / 255f, FData[i + 1] / 255f, FData[i + 2] / 255f, FData[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= FWidth || y >= FHeight) return;
			int i = (y * FWidth + x) * 4;
			FData[i] = ToByte(color.r); FData[i + 1] = ToByte(color.g); FData[i + 2] = ToByte(color.b); FData[i + 3] = ToByte(color.a);
		}

		static byte ToByte(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255f);

		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * FWidth - 0.5f, y = v * FHeight - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(a, b, fy);
		}

		/// <summary>
		/// This is empty because SetPixel already writes into FData and there is no GPU copy to
		/// update, unlike Unity, where changes take effect only after Apply.
		/// </summary>
		public void Apply() { }

		// Top-down (file order) <-> bottom-up (texture order).
		internal static byte[] Flip(byte[] data, int width, int height)
		{
			var o = new byte[data.Length];
			int row = width * 4;
			for (int y = 0; y < height; y++) Buffer.BlockCopy(data, y * row, o, (height - 1 - y) * row, row);
			return o;
		}
	}

	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			try
			{
				var img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				tex.Resize(img.Width, img.Height, Texture2D.Flip(img.Data, img.Width, img.Height));
				return true;
			}
			catch (Exception) { return false; }
		}

		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			using var ms = new MemoryStream();
			new ImageWriter().WritePng(Texture2D.Flip(tex.FData, tex.width, tex.height), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}

		public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
		{
			using var ms = new MemoryStream();
			new ImageWriter().WriteJpg(Texture2D.Flip(tex.FData, tex.width, tex.height), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
			return ms.ToArray();
		}
	}
}
