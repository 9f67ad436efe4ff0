/*
 * Abstract base for a file handle exposed to MoonSharp scripts. Subclasses supply reading,
 * writing, seeking, flushing and buffering. ToString shows an open handle by its reference id and
 * a closed one by a fixed text.
 */
using MoonSharp.Interpreter;
using System;

namespace App
{
	internal abstract class LuaFile : RefIdObject
	{
		[Serializable]
		private sealed class IdentityCache
		{
			public static readonly LuaFile.IdentityCache Instance;

			public static Func<DynValue, DynValue> IdentityFunc;

			static IdentityCache()
			{
				LuaFile.IdentityCache.Instance = new LuaFile.IdentityCache();
			}

			public IdentityCache()
			{
			}

			/// <summary>
			/// Returns the DynValue it receives, unchanged.
			/// </summary>
			internal DynValue Identity(DynValue value)
			{
				return value;
			}
		}

		protected abstract bool Close();

		protected abstract string ReadLine();

		protected abstract string ReadChars(int count);

		protected abstract string ReadToEnd();

		protected abstract char ReadChar();

		protected abstract void WriteText(string text);

		protected internal abstract bool IsOpen();

		protected abstract string ReadLineText();

		public abstract bool Flush();

		public abstract long Seek(string whence, long offset);

		public abstract bool SetBuffering(string mode);

		protected LuaFile()
		{
		}

		public override string ToString()
		{
			if (this.IsOpen())
			{
				// The reference id is printed as eight hex digits, so an id of 255 gives "file
				// (000000FF)".
				return string.Format("file ({0:X8})", this.ReferenceID);
			}
			return "file (closed)";
		}
	}
}
