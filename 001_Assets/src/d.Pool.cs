namespace App {
	internal static partial class BufferPool {
		private const int MaxPooled = 16;

		// Returns a download buffer to the pool for the next download.
		internal static void ReturnBuffer(byte[] buffer) {
			lock (Buffers) {
				// A null buffer, one already pooled, or a full pool is dropped.
				if (buffer != null && Buffers.Count < MaxPooled && !Buffers.Contains(buffer)) {
					Buffers.Push(buffer);
				}
			}
		}
	}
}
