/*
 * Serves a Lua file handle over one .NET stream, with a reader and a writer that a subclass hands
 * in through InitFromStream before any other call. Flush, Seek and Close push the writer's buffer
 * to the stream first. Seek also drops the reader's read-ahead, and Close disposes the stream.
 */
using System;
using System.IO;
using System.Text;

namespace App
{
	internal abstract class LuaStreamFile : LuaFile
	{
		/// <summary>
		/// Owned here: Close disposes it, while the reader and writer are not disposed themselves.
		/// </summary>
		protected Stream m_Stream;
		protected StreamReader m_Reader;
		protected StreamWriter m_Writer;
		protected bool m_Closed;

		protected void InitFromStream(Stream stream, StreamReader reader, StreamWriter writer)
		{
			this.m_Stream = stream;
			this.m_Reader = reader;
			this.m_Writer = writer;
		}

		/// <summary>
		/// Flushing comes before disposing, or text still in the writer's buffer would never reach
		/// the stream.
		/// </summary>
		protected override bool Close()
		{
			if (this.m_Writer != null)
			{
				this.m_Writer.Flush();
			}
			if (this.m_Stream != null)
			{
				this.m_Stream.Dispose();
			}
			this.m_Closed = true;
			return true;
		}

		/// <summary>
		/// StreamReader strips "\r\n", "\n" or "\r", so "a\r\n" comes back as "a\n", and a last
		/// line with no terminator gains one too.
		/// </summary>
		protected override string ReadLine()
		{
			string line = this.m_Reader.ReadLine();
			return line == null ? null : line + "\n";
		}

		protected override string ReadLineText()
		{
			return this.m_Reader.ReadLine();
		}

		/// <summary>
		/// ReadBlock keeps reading until count chars or the end, so only the end gives a shorter
		/// string.
		/// </summary>
		protected override string ReadChars(int count)
		{
			char[] buffer = new char[count];
			int read = this.m_Reader.ReadBlock(buffer, 0, count);
			return new string(buffer, 0, read);
		}

		protected override string ReadToEnd()
		{
			return this.m_Reader.ReadToEnd();
		}

		protected override char ReadChar()
		{
			return (char)this.m_Reader.Read();
		}

		protected override void WriteText(string text)
		{
			this.m_Writer.Write(text);
		}

		protected internal override bool IsOpen()
		{
			return !this.m_Closed;
		}

		public override bool Flush()
		{
			if (this.m_Writer != null)
			{
				this.m_Writer.Flush();
			}
			return true;
		}

		// whence is "set", "cur" or "end", as Lua's file:seek takes it; buffered text is dropped.
		public override long Seek(string whence, long offset)
		{
			if (this.m_Writer != null)
			{
				this.m_Writer.Flush();
			}
			// Any whence other than "set" or "end" counts from the current place.
			SeekOrigin origin = whence == "set" ? SeekOrigin.Begin : whence == "end" ? SeekOrigin.End : SeekOrigin.Current;
			if (origin == SeekOrigin.Current && this.m_Reader != null && this.m_Stream.CanSeek)
			{
				// The reader reads ahead: the current place is where its unread text begins, so count back from the end.
				offset -= this.m_Reader.CurrentEncoding.GetByteCount(this.m_Reader.ReadToEnd());
			}
			long position = this.m_Stream.Seek(offset, origin);
			if (this.m_Reader != null)
			{
				this.m_Reader.DiscardBufferedData();
			}
			return position;
		}

		public override bool SetBuffering(string mode)
		{
			if (this.m_Writer != null)
			{
				// Both "no" and "line" make every Write reach the stream at once, while "full" and
				// any unknown mode turn this off; only the three known modes return true.
				this.m_Writer.AutoFlush = mode == "no" || mode == "line";
			}
			return mode == "no" || mode == "full" || mode == "line";
		}
	}
}
