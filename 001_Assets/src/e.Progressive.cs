namespace App {
	internal partial class TextureDownloadHandler {
		// Shows what has arrived so far in the texture (a progressive image decodes from its first scans).
		private void ShowPartialImage() {
			if (texture != null) {
				// Every call decodes all the bytes received so far again.
				texture.LoadImage(received.ToArray());
			}
		}
	}
}
