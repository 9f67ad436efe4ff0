/*
 * Opens a file through the platform's IO_OpenFile hook. The stream is wrapped in a reader when it
 * can be read and a writer when it can be written, both with the given encoding.
 */
using MoonSharp.Interpreter;
using System.IO;
using System.Text;

namespace App
{
	internal class OpenedLuaFile : LuaStreamFile
	{
		public OpenedLuaFile(Script script, string filename, Encoding encoding, string mode)
		{
			Stream stream = Script.GlobalOptions.Platform.IO_OpenFile(script, filename, encoding, mode);
			// Reader or writer stays null when the stream does not allow that direction.
			StreamReader reader = stream.CanRead ? new StreamReader(stream, encoding) : null;
			StreamWriter writer = stream.CanWrite ? new StreamWriter(stream, encoding) : null;
			this.InitFromStream(stream, reader, writer);
		}
	}
}
