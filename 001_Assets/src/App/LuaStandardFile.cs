/*
 * Adds nothing to LuaStreamFile; all its behaviour comes from that base class.
 */
namespace App
{
	internal class LuaStandardFile : LuaStreamFile
	{
	}
}
