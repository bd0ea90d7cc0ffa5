using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace MovieBuddy.Helpers {
	/// <summary>
	/// One bitmap per path, read whole when loaded so the file is not kept open: imports delete
	/// unused files in the image folder.
	/// </summary>
	public static class ImageCache {
		private static readonly Dictionary<string, BitmapImage> images = new Dictionary<string, BitmapImage>();

		public static BitmapImage GetImage(string path) {
			BitmapImage image;
			if (images.TryGetValue(path, out image)) return image;
			image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.UriSource = new Uri(path);
			image.EndInit();
			images[path] = image;
			return image;
		}
	}
}
