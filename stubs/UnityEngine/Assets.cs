// Stand-in for the game engine, which can't be had here: its assets and the Resources folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	/// <summary>
	/// Holds its pixels, row by row from the bottom, as the engine does.
	/// </summary>
	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;
		private Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		private Color[] Pixels
		{
			get { return pixels ?? (pixels = new Color[width * height]); }
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != width * height)
			{
				throw new ArgumentException("SetPixels needs width * height colors");
			}
			pixels = (Color[])colors.Clone();
		}

		private Color GetPixel(int x, int y)
		{
			return Pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
			{
				Pixels[y * width + x] = color;
			}
		}

		/// <summary>
		/// u and v run from 0 to 1 over the texture; the four nearest texels are mixed by distance.
		/// </summary>
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * width - 0.5f;
			float fy = v * height - 0.5f;
			int x0 = (int)Math.Floor(fx);
			int y0 = (int)Math.Floor(fy);
			float tx = fx - x0;
			float ty = fy - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}

		public void Apply()
		{
		}
	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		/// <summary>
		/// The Resources folders that the host names, searched in order.
		/// </summary>
		public static readonly List<string> folders = new List<string>();

		/// <summary>
		/// Finds a file of that path with any extension. A skin is a new skin, a texture a blank one
		/// of the size its PNG header gives, a font one of that name.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string folder in folders)
			{
				string directory = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
				if (!Directory.Exists(directory))
				{
					continue;
				}
				string file = Directory.GetFiles(directory).FirstOrDefault(n => Path.GetFileNameWithoutExtension(n) == Path.GetFileName(path));
				if (file == null)
				{
					continue;
				}
				Object asset = null;
				if (systemTypeInstance == typeof(GUISkin))
				{
					asset = new GUISkin();
				}
				else if (systemTypeInstance == typeof(Texture2D))
				{
					asset = LoadPng(file);
				}
				else if (systemTypeInstance == typeof(Font))
				{
					asset = new Font();
				}
				if (asset != null)
				{
					asset.name = Path.GetFileName(path);
					return asset;
				}
			}
			return null;
		}

		private static Texture2D LoadPng(string file)
		{
			byte[] head = new byte[24];
			using (FileStream stream = File.OpenRead(file))
			{
				if (stream.Read(head, 0, 24) < 24 || head[1] != 'P' || head[2] != 'N' || head[3] != 'G')
				{
					return null;
				}
			}
			int width = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
			int height = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
			return new Texture2D(width, height);
		}
	}
}
