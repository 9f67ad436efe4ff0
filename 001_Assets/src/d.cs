/*
 * Byte buffers pooled on one static stack shared across all callers.
 */
using System.Collections.Generic;

namespace App {
	internal static partial class BufferPool {
		private static readonly Stack<byte[]> Buffers = new Stack<byte[]>();
	}
}
