/*
 * Holds the constants and state records that Lua-style pattern matching and string formatting work
 * with over char pointers. MatchState keeps the source bounds, the capture level and the recursion
 * depth. It also keeps a fixed set of capture slots.
 */
namespace App
{
	internal class LuaStringLibrary : MoonSharp.Interpreter.Interop.LuaStateInterop.LuaBase
	{
		public class MatchState
		{
			public class Capture
			{
				public MoonSharp.Interpreter.Interop.LuaStateInterop.CharPtr Start;

				public int Length;
			}

			public int Level;

			public MoonSharp.Interpreter.Interop.LuaStateInterop.CharPtr SourceInit;

			public MoonSharp.Interpreter.Interop.LuaStateInterop.CharPtr SourceEnd;

			public MoonSharp.Interpreter.Interop.LuaStateInterop.LuaState State;

			public int MatchDepth;

			/// <summary>
			/// All 32 slots are created in the constructor, so indexes 0 to 31 are never null; a
			/// capture past MaxCaptures has no slot.
			/// </summary>
			public LuaStringLibrary.MatchState.Capture[] Captures = new LuaStringLibrary.MatchState.Capture[32];

			public MatchState()
			{
				for (int i = 0; i < 32; i++)
				{
					this.Captures[i] = new LuaStringLibrary.MatchState.Capture();
				}
			}
		}

		private class BufferState
		{
			public MoonSharp.Interpreter.Interop.LuaStateInterop.CharPtr Start;

			public MoonSharp.Interpreter.Interop.LuaStateInterop.CharPtr Current;

			public uint Flags;

			public uint Size;
		}

		public const int MaxCaptures = 32;

		/// <summary>
		/// Negative special values kept apart from any real length; -1 marks an unfinished capture
		/// and -2 a position capture.
		/// </summary>
		public const int CaptureUnfinished = -1;

		public const int CapturePosition = -2;

		public const int MaxCallDepth = 200;

		public const char EscapeChar = '%';

		public const string SpecialChars = "^$*+?.([%-";

		public const int FormatBufferSize = 512;

		public const string FlagChars = "-+ #0";

		public static readonly int MaxSpecLength;

		public LuaStringLibrary()
		{
		}

		static LuaStringLibrary()
		{
			// 5 flag chars + 1, plus "l" length + 1, plus 10 gives 18.
			LuaStringLibrary.MaxSpecLength = "-+ #0".Length + 1 + ("l".Length + 1) + 10;
		}
	}
}
