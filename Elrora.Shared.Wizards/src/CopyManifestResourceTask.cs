using System;
using System.IO;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// Copies a manifest resource file out of an assembly onto the file system.
	/// </summary>
	public class CopyManifestResourceTask : CopyFileTask
	{
		private Type _scopeType;
		/// <summary>
		/// Initializes a new instance of the CopyManifestResourceTask class.
		/// </summary>
		/// <param name="scopeType">A type used to get the assembly that the file
		/// is embedded in.</param>
		/// <param name="source">The filename of the file.</param>
		/// <param name="destination">The destination to copy the file to.</param>
		/// <param name="promptNewer"></param>
		/// <param name="promptExisting"></param>
		public CopyManifestResourceTask(Type scopeType, string source, string destination,
			bool promptNewer, bool promptExisting)
			: base(source, destination, promptNewer, promptExisting)
		{
			ScopeType = scopeType;
		}

		/// <summary>
		/// Initializes a new instance of the CopyManifestResourceTask class.
		/// </summary>
		/// <param name="scopeType">A type used to get the assembly that the file
		/// is embedded in.</param>
		/// <param name="source">The filename of the file.</param>
		/// <param name="destination">The destination to copy the file to.</param>
		public CopyManifestResourceTask(Type scopeType, string source, string destination)
			: base(source, destination)
		{
			ScopeType = scopeType;
		}

		#region Properties
		/// <summary>
		/// Gets or sets the type to be used as the token.
		/// </summary>
		public Type ScopeType
		{
			get
			{
				return _scopeType;
			}
			set
			{
				if(value == null)
				{
					throw new ArgumentNullException("ScopeType");
				}
				_scopeType = value;
			}
		}
		#endregion

		protected override bool Execute()
		{
			// The resource is first written to a temporary file named after the destination file,
			// so the plain file-copy logic in the base class can be reused.
			string tempSource = WizardData.TemporaryFolder + @"\" + 
				Path.GetFileName(GetDestinationFilename());
			FileStream tempFile = 
				new FileStream(tempSource, FileMode.Create,
				FileAccess.Write, FileShare.None);
			// The resource name is looked up within the namespace of ScopeType, using only the
			// file-name part of Source.
			System.IO.Stream stream =
				ScopeType.Assembly.GetManifestResourceStream(ScopeType, 
				Path.GetFileName(Source));
			
			
			// 1KB buffer to read the file.
			byte[] file = new byte[1024];
			int readBytes = 0;
			string oldSource = this.Source;

			try
			{
				if(stream == null)
				{
					throw new System.IO.FileNotFoundException("Resource not found in the assembly.",
						Source);
				}
				// Copies in 1 KB blocks until Read returns 0; the final Write of 0 bytes has no
				// effect.
				do
				{
					readBytes = stream.Read(file, 0, 1024);
					tempFile.Write(file, 0, readBytes);
				} while(readBytes > 0);
			}
			finally
			{
				if(tempFile != null)
				{
					tempFile.Close();
				}
				if(stream != null)
				{
					stream.Close();
				}
			}
			
			// The temporary file gets the creation time of the assembly file on disk; the prompt
			// for newer files compares last write times instead.
			File.SetCreationTime(tempSource,
				File.GetCreationTime(new Uri(ScopeType.Assembly.CodeBase).LocalPath));
			Source = tempSource;

			// Source is switched to the temporary file only for the base copy and switched back
			// afterwards, so the task's Source still names the resource.
			IsComplete = base.Execute();

			Source = oldSource;
			// Delete is skipped if base.Execute throws, which leaves the temporary file and the
			// changed Source in place.
			File.Delete(tempSource);
			return IsComplete;
		}
	}
}
