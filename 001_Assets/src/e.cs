/*
 * Collects a texture download into a memory stream and, while bytes arrive, periodically calls
 * ShowPartialImage so the image can appear before the download completes. The pooled buffer is
 * returned when the content completes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace App {
	internal partial class TextureDownloadHandler : DownloadHandlerScript {
		private readonly byte[] buffer;
		private Texture2D texture;
		private bool firstFlag;
		private bool secondFlag;
		private float lastUpdateTime;
		private long lastUpdateLength;
		private const float UpdateInterval = 5f;
		private const int UpdateThreshold = 204800;
		private bool extraFlag;
		private readonly MemoryStream received = new MemoryStream();
		public TextureDownloadHandler(Texture2D texture, bool firstFlag, bool secondFlag, byte[] buffer) : base(buffer) {
			this.buffer = buffer;
			this.texture = texture;
			this.firstFlag = firstFlag;
			this.secondFlag = secondFlag;
		}

		protected override bool ReceiveData(byte[] recievedData, int dataLength) {
			// Returning false makes Unity abort the download.
			if (recievedData == null || dataLength == 0) {
				return false;
			}

			received.Write(recievedData, 0, dataLength);
			// Both conditions must hold: more than 5 seconds since the last refresh and more than
			// 204800 new bytes. Example: after a refresh at 10 s with 100000 bytes, a refresh at
			// 16 s needs more than 304800 bytes.
			if (lastUpdateTime + 5f< Time.time) {
				if (lastUpdateLength + 204800< received.Length) {
					lastUpdateTime = Time.time;
					lastUpdateLength = received.Length;
					ShowPartialImage();
				}
			}

			return base.ReceiveData(recievedData, dataLength);
		}

		protected override void CompleteContent() {
			BufferPool.ReturnBuffer(buffer);
			base.CompleteContent();
		}
	}
}
