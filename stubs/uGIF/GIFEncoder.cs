// Stand-in for the outside library uGIF: only the members the project calls, written from its callers.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace uGIF
{
	// GIF89a writer: colours are mapped onto a fixed 3-3-2 palette, pixels are LZW-coded.
	public class GIFEncoder
	{
		public bool useGlobalColorTable;
		public int repeat = -1;
		public float FPS = 10;

		private Stream _stream;
		private bool _headerWritten;

		public void Start(Stream stream)
		{
			_stream = stream;
			_headerWritten = false;
			WriteString("GIF89a");
		}

		public void AddFrame(Image image)
		{
			if (!_headerWritten)
			{
				WriteShort(image.width);
				WriteShort(image.height);
				_stream.WriteByte((byte)(useGlobalColorTable ? 0xF7 : 0x70));
				_stream.WriteByte(0);
				_stream.WriteByte(0);
				if (useGlobalColorTable)
					WritePalette();
				if (repeat >= 0)
				{
					_stream.Write(new byte[] { 0x21, 0xFF, 0x0B }, 0, 3);
					WriteString("NETSCAPE2.0");
					_stream.Write(new byte[] { 3, 1 }, 0, 2);
					WriteShort(repeat);
					_stream.WriteByte(0);
				}
				_headerWritten = true;
			}

			_stream.Write(new byte[] { 0x21, 0xF9, 4, 0 }, 0, 4);
			WriteShort(Mathf.RoundToInt(100f / FPS));
			_stream.Write(new byte[] { 0, 0, 0x2C }, 0, 3);
			WriteShort(0);
			WriteShort(0);
			WriteShort(image.width);
			WriteShort(image.height);
			_stream.WriteByte((byte)(useGlobalColorTable ? 0 : 0x87));
			if (!useGlobalColorTable)
				WritePalette();

			var indices = new byte[image.width * image.height];
			for (int y = 0; y < image.height; y++)
				for (int x = 0; x < image.width; x++)
				{
					var c = image.pixels[y * image.width + x];
					// Each pixel becomes an index into a fixed palette by keeping only the top 3
					// bits of red, the top 3 of green and the top 2 of blue; the real uGIF instead
					// builds a palette from each image's own colours by quantization.
					indices[y * image.width + x] = (byte)((c.r >> 5) << 5 | (c.g >> 5) << 2 | c.b >> 6);
				}
			_stream.WriteByte(8);
			WriteLzw(indices);
			_stream.WriteByte(0);
		}

		public void Finish()
		{
			_stream.WriteByte(0x3B);
			_stream.Flush();
		}

		private void WritePalette()
		{
			for (int i = 0; i < 256; i++)
			{
				_stream.WriteByte((byte)((i >> 5 & 7) * 255 / 7));
				_stream.WriteByte((byte)((i >> 2 & 7) * 255 / 7));
				_stream.WriteByte((byte)((i & 3) * 255 / 3));
			}
		}

		private void WriteLzw(byte[] data)
		{
			const int clear = 256, end = 257;
			var table = new Dictionary<int, int>();
			var block = new List<byte>();
			int bits = 0, bitCount = 0, codeSize = 9, maxCode = end, current = -1;

			System.Action<int, int> write = (code, size) =>
			{
				bits |= code << bitCount;
				bitCount += size;
				while (bitCount >= 8)
				{
					block.Add((byte)bits);
					bits >>= 8;
					bitCount -= 8;
					if (block.Count == 255)
						FlushBlock(block);
				}
			};

			write(clear, codeSize);
			foreach (byte value in data)
			{
				if (current < 0)
				{
					current = value;
					continue;
				}
				int next;
				if (table.TryGetValue(current << 8 | value, out next))
				{
					current = next;
					continue;
				}
				write(current, codeSize);
				table[current << 8 | value] = ++maxCode;
				if (maxCode >= 1 << codeSize)
					codeSize++;
				if (maxCode == 4095)
				{
					write(clear, codeSize);
					table.Clear();
					codeSize = 9;
					maxCode = end;
				}
				current = value;
			}
			if (current >= 0)
				write(current, codeSize);
			write(end, codeSize);
			if (bitCount > 0)
				block.Add((byte)bits);
			FlushBlock(block);
		}

		private void FlushBlock(List<byte> block)
		{
			if (block.Count == 0)
				return;
			_stream.WriteByte((byte)block.Count);
			_stream.Write(block.ToArray(), 0, block.Count);
			block.Clear();
		}

		private void WriteShort(int value)
		{
			_stream.WriteByte((byte)value);
			_stream.WriteByte((byte)(value >> 8));
		}

		private void WriteString(string s)
		{
			foreach (char c in s)
				_stream.WriteByte((byte)c);
		}
	}
}
