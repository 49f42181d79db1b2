using System;
using System.IO;

namespace DraleTra.LightHouse.GameEngine.Util
{
	/// <summary>
	/// Describes information for the DownloadManager
	/// </summary>
	public class DownloadInfo
	{
		private Uri uri;
		private DownloadManager.PostDownload postDownloadMethod;
		/// <summary>
		/// Not set by the constructor; stays null until SetStream is called.
		/// </summary>
		private Stream stream;

		/// <summary>
		/// Create a new DownloadInfo
		/// </summary>
		/// <param name="uri">URI of the file to download</param>
		/// <param name="postDownloadMethod">method to execute once the download is complete</param>
		public DownloadInfo(Uri uri, DownloadManager.PostDownload postDownloadMethod)
		{
			this.uri = uri;
			this.postDownloadMethod = postDownloadMethod;
		}

		/// <summary>
		/// URI of the file to download
		/// </summary>
		public Uri Uri
		{
			get { return this.uri; }
		}

		/// <summary>
		/// method to execute once the download is complete
		/// </summary>
		public DownloadManager.PostDownload PostDownloadMethod
		{
			get { return this.postDownloadMethod; }
		}

		/// <summary>
		/// Stream of the data
		/// </summary>
		public Stream Stream
		{
			get { return this.stream; }
		}

		/// <summary>
		/// Stores the downloaded data stream so it can be read through Stream.
		/// </summary>
		internal void SetStream(Stream stream)
		{
			this.stream = stream;
		}
	}
}
