/*
 * Creates a new key set for the name stored under NEWKEYS and publishes it as KEYS, where
 * AddToProjectTask reads it.
 */
using System.IO;
using Elrora.Shared.Wizards;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class CreateKeysTask : Task
	{
		public CreateKeysTask()
		{}

		protected override bool Execute()
		{
			string keysFile = WizardData.SharedData["NEWKEYS"] as string;
			// A name of Widget gives KeyFolder\Widget.lsk.
			string keyPath = Path.Combine(Settings.EldeVan.KeyFolder, keysFile + ".lsk");

			LicenseKey keys = KeyManager.CreateNewKeys(keyPath, 1024, true);
			WizardData.SharedData["KEYS"] = keys;
			return true;
		}

		public override string GetTaskDescription(bool presentTense){
			return string.Format("{0} keys.", presentTense ? "Creating" : "Create");
		}
	}
}
