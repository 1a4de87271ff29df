/*
 * Writes a generated keys source file into the project folder and registers it in the project
 * file, along with a reference to the licensing assembly unless the target is universal. It reads
 * all of its inputs from WizardData.SharedData, including KEYS, which an earlier step or
 * CreateKeysTask sets. Version20 chooses between the namespaced MSBuild schema and the older
 * Files/Include and Build/References layout. RollBack restores the same two paths that Execute
 * backs up.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Elrora.Shared;
using Elrora.Shared.Wizards;
using ZaltaVex.Licensing.Management.v3;

namespace ZaltaVex.Licensing.EldeVan.v3 {
	public class AddToProjectTask : Elrora.Shared.Wizards.Task {
		public AddToProjectTask() {}

		protected override bool Execute() {
			string projectFile = WizardData.SharedData["ProjectFile"] as string;
			string projectFolder = Path.GetDirectoryName( projectFile );
			string projectType = WizardData.SharedData["ProjectType"] as string;
			string garrovelPath = Path.Combine(SettingsManager.Application.RootFolder, @"Redistributable\");

			// Any project type other than CSHARP, compared case-insensitively, is treated as VB; a
			// null type compares as less than CSHARP, so it also counts as VB.
			bool vb = string.Compare(projectType, "CSHARP", true ) != 0;
			bool version2 = (bool) WizardData.SharedData["Version20"];
			bool universal = (bool) WizardData.SharedData["TargetIsUniversal"];

			LicenseKey keys = WizardData.SharedData["KEYS"] as LicenseKey;
			string keysPath = Path.Combine( projectFolder, "ZaltaVexKeys." + (vb ? "vb" : "cs") );


			// Both files are backed up before either one is written, and RollBack restores exactly
			// these two paths.
			BackupFile(keysPath, false);
			BackupFile(projectFile, false);


			using (StreamWriter writer = new StreamWriter(keysPath, false, Encoding.UTF8)) {
				writer.Write(KeyManager.MakeZaltaVexKeys(keys, vb));
				writer.Flush();
				writer.Close();
			}


			if ( version2) {
				XmlNode node;
				// .NET 2.0
				string keysName = Path.GetFileName( keysPath );
				XmlNode projectNode = WizardData.SharedData["ProjectNode"] as XmlNode;
				XmlDocument doc = projectNode.OwnerDocument;
				XmlNamespaceManager mgr = WizardData.SharedData["NamespaceManager"] as XmlNamespaceManager;

				// group for keys file
				XmlNode group = projectNode.SelectSingleNode("//vs20:ItemGroup[ contains( vs20:Compile/@Include, '" + keysName + "' ) ]", mgr );
				// The ItemGroup query tests only the first Compile item in each group, because
				// XPath 1.0 converts a node-set to its first node's string; when nothing matches,
				// a new ItemGroup in the vs20 namespace is appended.
				if (group == null) {
					group = doc.CreateElement("ItemGroup", mgr.LookupNamespace("vs20"));
					projectNode.AppendChild(group);
				}

				XmlNode compile = null;
				XmlAttribute attrib = null;
				// A Compile item matches when its Include ends with the keys file name, so
				// Keys\ZaltaVexKeys.cs is reused and then rewritten to the bare file name by the
				// assignment below.
				foreach (XmlNode child in group) {
					if (child.LocalName == "Compile" && child.Attributes["Include"] != null && child.Attributes["Include"].Value.EndsWith( keysName ) ) {
						compile = child;
						attrib = child.Attributes["Include"];
						break;
					}
				}
				if (compile == null) {
					compile = doc.CreateElement("Compile", mgr.LookupNamespace("vs20"));
					attrib = doc.CreateAttribute("Include");
					compile.Attributes.Append(attrib);
					group.AppendChild(compile);
				}
				attrib.Value = Path.GetFileName( keysPath );

				// Universal targets get only the keys file and no assembly reference.
				if (	!universal ) {
					// add reference
					node = doc.SelectSingleNode("//vs20:Reference[ @Include='ZaltaVex.Licensing.v3' ]", mgr );
					// The reference search covers the whole document, but a new Reference goes
					// into the keys file's group, with SpecificVersion False and a HintPath into
					// the Redistributable .NET 2.0 folder; an existing reference is left
					// unchanged.
					if (node == null) {
						node = doc.CreateElement("Reference", mgr.LookupNamespace("vs20"));
						attrib = doc.CreateAttribute("Include");
						attrib.Value = "ZaltaVex.Licensing.v3";
						node.Attributes.Append(attrib);
						group.AppendChild(node);

						compile = doc.CreateElement("SpecificVersion", mgr.LookupNamespace("vs20"));
						compile.InnerText = "False";
						node.AppendChild(compile);

						compile = doc.CreateElement("HintPath", mgr.LookupNamespace("vs20"));
						compile.InnerText = Path.Combine(garrovelPath, @".NET 2.0\ZaltaVex.Licensing.v3.dll");
						node.AppendChild(compile);
					}	// end if reference is not already there
				}

				doc.Save(WizardData.SharedData["ProjectFile"] as string);

			}	// end .NET 2.0
			  else {
				// .NET < 2.0

				XmlNode targetNode, compileNode, settings, references;
				XmlNode projectNode = WizardData.SharedData["ProjectNode"] as XmlNode;
				
				settings = projectNode.SelectSingleNode("Build/Settings");
				XmlDocument doc = projectNode.OwnerDocument;
				// Without Build/Settings the project is rejected before saving, although the keys
				// file has already been written.
				if ( settings == null ) {
					return false;
				}

				targetNode = projectNode.SelectSingleNode( "Files/Include" );
				// In this format the keys file matches only on an exact RelPath, unlike the suffix
				// match in the newer format.
				compileNode = targetNode.SelectSingleNode(string.Format("File[ @RelPath = '{0}' ]", Path.GetFileName(keysPath)));
				if (compileNode == null) {
					compileNode = doc.CreateElement("File");

					XmlAttribute attrib = doc.CreateAttribute("BuildAction");
					attrib.Value = "Compile";
					compileNode.Attributes.Append(attrib);

					attrib = doc.CreateAttribute("RelPath");
					attrib.Value = Path.GetFileName(keysPath);
					compileNode.Attributes.Append(attrib);

					targetNode.AppendChild(compileNode);
				}	// end if file is not logged yet

				if (	!universal ) {
					// add reference
					references = projectNode.SelectSingleNode( "Build/References" );
					// A reference counts as present when either AssemblyName or Name equals the
					// assembly name; a new one sets both, plus a HintPath into the .NET 1.1
					// folder.
					compileNode = references.SelectSingleNode("Reference[ @AssemblyName = 'ZaltaVex.Licensing.v3' or @Name = 'ZaltaVex.Licensing.v3' ]");
					if (compileNode == null) {
						compileNode = doc.CreateElement("Reference");

						XmlAttribute attrib = doc.CreateAttribute("AssemblyName");
						attrib.Value = "ZaltaVex.Licensing.v3";
						compileNode.Attributes.Append(attrib);

						attrib = doc.CreateAttribute("Name");
						attrib.Value = "ZaltaVex.Licensing.v3";
						compileNode.Attributes.Append(attrib);

						attrib = doc.CreateAttribute("HintPath");
						attrib.Value = Path.Combine(garrovelPath, @".NET 1.1\ZaltaVex.Licensing.v3.dll");
						compileNode.Attributes.Append(attrib);

						references.AppendChild(compileNode);
					}	// end if reference is not already there
				}
				doc.Save(WizardData.SharedData["ProjectFile"] as string);
			}	// end .NET 1.1

			return true;
		}

		protected override bool RollBack() {
			string projectFile = WizardData.SharedData["ProjectFile"] as string;
			string projectFolder = Path.GetDirectoryName( projectFile );
			string projectType = WizardData.SharedData["ProjectType"] as string;
			bool vb = string.Compare(projectType, "CSHARP", true ) != 0;
			
			// The keys path must be derived exactly as in Execute so that the matching backup is
			// restored.
			string keysPath = Path.Combine( projectFolder, "ZaltaVexKeys." + (vb ? "vb" : "cs") );

			RestoreFile(keysPath);
			RestoreFile(projectFile);
			return true;
		}

		public override string GetTaskDescription(bool presentTense){
			return string.Format("{0} project.", presentTense ? "Configuring" : "Configure");
		}
	}

}
