/*
 * Downloads a URL to a file by streaming the body into a temporary file while reporting
 * sub-progress and time remaining, then backing up the existing destination and copying the
 * temporary file over it. Commit deletes that backup, and RollBack restores it unless the task is
 * already committed. The destination may be a file path, a folder (named from Content-Disposition
 * or the URL) or empty, in which case a temporary file name is used. Cancellation through Group is
 * checked before connecting, before reading and after each buffer.
 */
using System;
using System.Net;
using System.IO;
using System.Security.Permissions;

namespace Elrora.Shared.Wizards
{
	public class DownloadFileTask : Task
	{
		#region -	Fields		-
		private string _url;
		private string _destination;

		private string _username;
		private string _password;

		/// <summary>
		/// Number of bytes requested per Read call, and the size of the single buffer that Execute
		/// allocates.
		/// </summary>
		private int _bufferSize = 1024;  // One kilobyte
		#endregion

		#region -	Constructors and Destructors	-
		public DownloadFileTask(string url, string destination, string username, string password, int bufferSize)
		{
			Url = url;
			Destination = destination;
			Username = username;
			Password = password;
			BufferSize = bufferSize;
			EstimatedTime = 5000;
		}

		public DownloadFileTask(string url, string destination, string username, string password)
		{
			Url = url;
			Destination = destination;
			Username = username;
			Password = password;
			EstimatedTime = 5000;
		}

		public DownloadFileTask(string url, string destination)
		{
			Url = url;
			Destination = destination;
			EstimatedTime = 5000;
		}

		public DownloadFileTask(string url)
		{
			Url = url;
			Destination = null;
			EstimatedTime = 5000;
		}

		#endregion

		#region -	Properties	-
		public string Url
		{
			get
			{
				return _url;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("Url");
				// Round-tripping through Uri rejects malformed URLs with UriFormatException and
				// stores the normalized form.
				_url = new Uri(value).ToString();
			}
		}

		public string Destination
		{
			get
			{
				// Never returns null, so an unset destination reads as an empty string, which
				// Execute treats as the temporary-file case.
				if (_destination != null)
					return _destination;
				return "";
			}
			set
			{
				if (value != null)
					_destination = Path.GetFullPath(value);
			}
		}

		public string Username
		{
			get
			{
				if (_username != null)
					return _username;
				return "";
			}
			set
			{
				_username = value;
			}
		}

		public string Password
		{
			get
			{
				if (_password != null)
					return _password;
				return "";
			}
			set
			{
				_password = value;
			}
		}

		public int BufferSize
		{
			get
			{
				return _bufferSize;
			}
			set
			{
				_bufferSize = value;
			}
		}
		#endregion

		#region -	Methods		-
		public override string GetTaskDescription(bool presentTense)
		{
			return string.Format("{0} {1} from {2}", presentTense? "Downloading": "Download", Path.GetFileName(this.Url), new Uri(Url).Host);
		}

		protected override bool Execute()
		{
			WebRequest request = null;
			WebResponse response = null;
			FileStream outputFile = null;
			Stream responseStream = null;
			string destinationFilename = null;
			int length = 0;
			int bytesRead = 0;
			byte[] bytesBuffer = new byte[BufferSize];

			try
			{
				WorkStep.SetSubProgressValues(0, 1);

				// Display where we're downloading from
				WorkStep.UpdateSubProgress("Connecting...");

				// Create the request object
				request = WebRequest.Create(Url);

				// Set the user name & password
				request.Credentials = new NetworkCredential(Username, Password);

				if (Group.Canceled)
					return false;

				// Get the response stream
				response = request.GetResponse();
				responseStream = response.GetResponseStream();

				// if destination is null, generate a random file
				if (Destination == null || Destination == "")
				{
					destinationFilename = WizardData.GetTemporaryFileName();
					Destination = destinationFilename;
				}
				else if (Directory.Exists(Destination))
				{
					// See if the response header contains a filename
					string disposition = response.Headers["Content-Disposition"];
					if (disposition != null && disposition != "")
					{
						int start, end;
						// Example: for attachment; filename="report.pdf" the start moves past the
						// 9 characters of filename= and the opening quote, and end stops at the
						// closing quote, giving report.pdf; without quotes the name runs to the
						// next ';' or the end of the header.
						start = disposition.IndexOf("filename=");
						end = -1;
						if (start > -1)
						{
							start += 9;

							if (disposition[start] == '"')
							{
								start++;
								end = disposition.IndexOf('"', start);
							}
							else
								end = disposition.IndexOf(';', start);

							if (end == -1)
								end = disposition.Length;

							// GetFileName drops any directory part of the header value, and empty,
							// "." and ".." names fall through to the URL-based name.
							string headerFileName = Path.GetFileName(disposition.Substring(start, end - start));
							if (headerFileName.Length > 0 && headerFileName != "." && headerFileName != "..")
								destinationFilename = Destination + @"\" + headerFileName;
						}
					}

					// Example: a URL whose path is /files/setup.zip yields setup.zip inside the
					// destination folder.
					if (destinationFilename == null)
						destinationFilename = Destination + @"\" + Path.GetFileName(new Uri(Url).AbsolutePath);
				}
				else
					destinationFilename = Destination;

				// The body goes to its own temporary file, so the destination is untouched until
				// the download completes without cancellation.
				outputFile = new FileStream(WizardData.GetTemporaryFileName(), FileMode.Create, FileAccess.Write, FileShare.None);

				EstimatedTimeRemaining = (int) response.ContentLength;

				DateTime startTime = DateTime.Now;
				long elapsedTime;
				long startTicks;

				startTicks = startTime.Ticks;

				int currentProgress = 0;

				WorkStep.SetSubProgressValues(0, 100);
				WorkStep.UpdateSubProgress(string.Format("0% of {0}KB", response.ContentLength / 1024));

				if (Group.Canceled)
					return false;
			
				// Begin downloading the file
				do
				{
					// The loop ends after a Read returns 0, whose zero-length Write is harmless,
					// or once the group is canceled.
					bytesRead = responseStream.Read(bytesBuffer, 0, BufferSize);
					outputFile.Write(bytesBuffer, 0, bytesRead);
					length += bytesRead;
				
					// Example: 512 of 2048 bytes gives floor(25.0) = 25 percent; when
					// ContentLength is not positive, progress stays at 0.
					currentProgress = response.ContentLength > 0 ? (int)Math.Floor((double)length/response.ContentLength*100) : 0;
					WorkStep.UpdateSubProgress(string.Format("{0}% of {1}KB", currentProgress, response.ContentLength / 1024), currentProgress);

					elapsedTime = DateTime.Now.Ticks - startTicks;

					// Remaining milliseconds scale elapsed time by the ratio of bytes left to
					// bytes read: 2000 ms for 1000 of 4000 bytes estimates 2000 * 3000 / 1000 =
					// 6000 ms.
					if (length > 0 && response.ContentLength > 0)
						EstimatedTimeRemaining = (int) (elapsedTime / (double) TimeSpan.TicksPerMillisecond * ((double) response.ContentLength - length) / length); 

					this.WizardData.RefreshTimeRemaining();

				} while (bytesRead > 0 && !Group.Canceled);

				outputFile.Close();
				
				if (Group.Canceled)
					WorkStep.UpdateSubProgress("Canceled...");
				else
				{
					WorkStep.UpdateSubProgress("Done");
					Destination = destinationFilename;

					if (response.Headers["Last-Modified"] != null)
					{
						DateTime date = DateTime.Parse( response.Headers["Last-Modified"]);
						File.SetCreationTime(outputFile.Name, date);
						File.SetLastWriteTime(outputFile.Name, date);
					}

					// The current destination is backed up first so that RollBack can restore it
					// with RestoreFile.
					BackupFile(Destination, true);
					Task.CopyFile(outputFile.Name, Destination);
				}
			}
			catch (WebException we)
			{
				throw new ApplicationException(string.Format("Could not download file:\n{0}", we.Message), we);
			}
			finally
			{
				if (responseStream != null)
					responseStream.Close();
				if (response != null)
					response.Close();
				if (outputFile != null)
				{
					outputFile.Close();
					// The temporary download is deleted here on every path: after a successful
					// copy, on failure and on cancellation.
					System.IO.File.Delete(outputFile.Name);
				}
				WorkStep.SetSubProgressValues(0, 0);
			}

			return !Group.Canceled;
		}

		protected override bool Commit()
		{
			this.CleanBackupFile(Destination);
			return true;
		}

		protected override bool RollBack()
		{
			// After Commit the backup has been removed, so there is nothing left to restore.
			if (IsCommitted) return false;

			RestoreFile(Destination);
			return true;
		}
		#endregion
	}
}
