using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections;
using System.Configuration;

namespace Elrora.Shared
{
	public class XmlSettings : SettingsBase
	{
		public XmlSettings()
		{
		}

		private bool _checkedForFile; // don't bother trying to read the file again if we're already found it missing
		private bool _needReload;
		private bool _fileExisted = false;
        private int _isReadOnly = 0;
		public override bool IsReadOnly
		{
			get
			{
				// Zero means not yet determined, so reading the property can trigger a load; -1 is
				// writable and 1 is read-only.
				if(_isReadOnly == 0)
					LoadNodeInternal(false);
				
				return _isReadOnly == 1;
			}
			set
			{
				// Setting false is ignored, so once marked read-only the source stays read-only.
				if(value)
					_isReadOnly = 1;
			}
		}

		private XmlNode _node;
		protected XmlNode Node
		{ get { return _node; } }

		private FileSystemWatcher[] _fileWatchers;
		private FileSystemEventHandler _fswHandler;

		protected virtual string GetFilePath()
		{
			string file;
			if(_node == null)
				file = this.Source;
			else
				file = _node.OwnerDocument.BaseURI;

			if(file == null || file.Length == 0)
				file = this.Source;

			if(file != null && file.StartsWith(Uri.UriSchemeFile + Uri.SchemeDelimiter, StringComparison.OrdinalIgnoreCase))
			{
				// The loaded document's base URI: its local path, which keeps the leading slash of
				// Unix paths and the drive of Windows ones.
				try
				{
					file = new Uri(file).LocalPath;
				}
				catch(UriFormatException)
				{
					file = file.Substring(Uri.UriSchemeFile.Length + Uri.SchemeDelimiter.Length + 1);
				}
			}
			if(file == null)
				return null;
			// Paths are written with backslashes in schemas; other systems need their own separator.
			if(Path.DirectorySeparatorChar != '\\')
				file = file.Replace('\\', Path.DirectorySeparatorChar);
			return Path.Combine(this.Manager.RootFolder, file);
		}

		private void LoadNodeInternal(bool throwOnError)
		{
			// If we've already tried to load the file, and that wasn't allowed that time, try again
			if( (_node == null && !_checkedForFile) || _needReload )
			{
				// Only a throwing load records that the file was checked, so a quiet failed
				// attempt is retried by the next call that allows throwing.
				_checkedForFile = throwOnError;
				_node = LoadNode(throwOnError);
				_needReload = false;

				if(_node != null)
				{
					string filename = GetFilePath();
					_fileExisted = File.Exists(filename);

					// Only files on a local disk can be written: a drive path on Windows, a rooted
					// path elsewhere; network shares and web addresses are read-only.
					if(filename == null)
						_isReadOnly = 1;
					else if(Path.DirectorySeparatorChar == '\\')
                        _isReadOnly = filename.Length > 2 && filename[1] == ':' ? -1 : 1;
					else
						_isReadOnly = filename.Length > 0 && filename[0] == Path.DirectorySeparatorChar ? -1 : 1;
					
					if(_isReadOnly == -1 && _fileExisted)
					{
						if((File.GetAttributes(filename) & FileAttributes.ReadOnly) != 0)
						{
							_isReadOnly = 1;
						}
						else
						{
							// Opening the file for write and closing it at once tests permissions
							// without changing its contents; any failure marks the source
							// read-only.
							try
							{
								using(File.OpenWrite(filename))
								{}
							}
							catch
							{
								_isReadOnly = 1;
							}
						}
					}

					ArrayList listToWatch = new ArrayList();
					foreach(XmlNode inclNode in _node.SelectNodes("//*[@_include]"))
					{
						// Include paths are resolved relative to the folder of the including file.
						string incFile = Path.Combine(Path.GetDirectoryName(filename), inclNode.Attributes["_include"].Value);
                        if(File.Exists(incFile))
						{
							XmlDocument doc = new XmlDocument();
							try
							{
								doc.Load(incFile);
							}
							catch(Exception)
							{
								// A malformed or half-written include is left out of a quiet load,
								// and merged at the next reload.
								if(throwOnError)
									throw;
								doc = null;
							}
							// Children are merged only when the included file's root element has
							// the same local name as the element carrying _include; otherwise the
							// include is ignored but still watched.
							if(doc != null && doc.DocumentElement.LocalName == inclNode.LocalName)
							{
								foreach(XmlNode sourceNode in doc.DocumentElement.ChildNodes)
								{
									// Only elements carry settings, and only they can take the
									// marker; comments in the include are not merged.
									if(sourceNode.NodeType != XmlNodeType.Element)
										continue;
									XmlNode newNode = inclNode.OwnerDocument.ImportNode(sourceNode, true);
									// The _imported marker lets the save and watcher_Changed find
									// merged nodes so they are not written back into the main file.
									XmlAttribute attr = inclNode.OwnerDocument.CreateAttribute("_imported");
									attr.Value = "true";
									newNode.Attributes.Append(attr);

									inclNode.AppendChild(newNode);
								}
							}
						}
						// Missing include files are still watched, so creating one later triggers
						// a reload.
						listToWatch.Add(incFile);
					}
					listToWatch.Add(filename);

					if(this.MonitorChanges)
					{
						// Watch for when the underlying xml files are replaced or edited, and reload
						// the xml nodes if that happens.
						if(_fileWatchers != null)
							foreach(FileSystemWatcher oldWatcher in _fileWatchers)
								oldWatcher.Dispose(); // So we don't get multiple notifications about the same change
						if(_fswHandler == null)
							_fswHandler = new FileSystemEventHandler(this.watcher_Changed);

						_fileWatchers = new FileSystemWatcher[listToWatch.Count];
						for(int i = 0; i < listToWatch.Count; i++)
						{
							string incFile = listToWatch[i] as string;
							var w = new FileSystemWatcher( Path.GetDirectoryName(incFile), Path.GetFileName(incFile) );
							w.Changed += _fswHandler;
							w.Deleted += _fswHandler;
							w.Created += _fswHandler;
							w.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
							w.EnableRaisingEvents = true;
							_fileWatchers[i] = w;
						}
					}
				}
			}
		}

		private void watcher_Changed(object sender, System.IO.FileSystemEventArgs e)
		{
			// The reload is only flagged here; the actual load happens lazily on the next access.
			_needReload = true;
			if(_node != null)
				foreach(XmlNode includedNode in _node.SelectNodes("//*[@_imported]"))
				{
					// Since we created these, remove them (don't save them to the original file!)
					includedNode.ParentNode.RemoveChild(includedNode);
				}
			this.Manager.OnSourceChanged(EventArgs.Empty);
		}

		protected virtual XmlNode LoadNode(bool throwOnError)
		{
			try
			{
				string filename = GetFilePath();
				// A missing file returns null without marking read-only, so a new file can still
				// be created on save; an empty or null path falls through to Load and the catch.
				if(filename != null && filename.Length > 0 && !File.Exists(filename))
					return null;
				// This is set before Load, so a file that exists but fails to parse still counts
				// as existing.
				_fileExisted = true;

				XmlDocument doc = new XmlDocument();
				doc.Load(filename);
				return doc.DocumentElement;
			}
			catch(Exception ex)
			{
				this._isReadOnly = 1;
				
				if(this.MustExist)
					if(throwOnError)
						throw new SettingsException("E_SettingsSourceMissing", ex, Source);
					else
						_checkedForFile = false;
				return null;
			}
		}

		public override RetrievedSetting GetSetting(SettingsSchemaObject setting, string key)
		{
			// A file already confirmed missing is not read again.
			if(_checkedForFile && _node == null)
				return null;

			LoadNodeInternal(true);
			
			if(_node == null)
				return null;
			else if(setting.AllowMultiple)
			{
				XmlNodeList nodes = null;
				string prefix = null;

				if(setting is SettingsSchemaValue)
				{
					int dot = setting.Path.LastIndexOf('@');
					prefix = setting.Path.Substring(dot+1);
					
					XmlNode node = GetElementNode(key, ((SettingsSchemaValue)setting).Element);
					if(node == null || node.Attributes.Count == 0)
						return null;

					// The array is sized for every attribute, then trimmed below to the count
					// matching the prefix; e.g. 5 attributes with 3 matches gives a 3-element
					// array.
					Array values = Array.CreateInstance(setting.ValueType, node.Attributes.Count);
					int i = 0;

					ArrayList values1 = new ArrayList();
					foreach(XmlAttribute attr1 in node.Attributes)
						if(attr1.Name.StartsWith(prefix))
							values1.Add(attr1.Name);
					// SmartSortComparer orders names such as Item2 before Item10, so values come
					// back in their numbered order.
					values1.Sort(new SmartSortComparer(prefix));
					foreach(string name1 in values1)
					{
						XmlAttribute attr = node.Attributes[name1];
						if(setting.ValueType == typeof(string))
							values.SetValue(setting.Manager.ReplaceVariables(attr.Value), i++);
						else
							values.SetValue(setting.ConvertFromString(attr.Value), i++);
					}

					if(i != values.Length)
					{
						Array newValues = Array.CreateInstance(setting.ValueType, i);
						Array.Copy(values, newValues, i);
						values = newValues;
					}

					RetrievedSetting rs = new RetrievedSetting(setting, key, values, this);
					rs.Tag = node;
					return rs;
				}
				else
				{
					SettingsSchemaElement element = setting as SettingsSchemaElement;
					// Keyed elements return the node itself as the value carrier, with no values.
					if(element != null && element.RequiresKey)
					{
						XmlNode node = GetElementNode(key, element);
						if(node == null)
							return null;
						RetrievedSetting keyed = new RetrievedSetting(setting, key, null, this);
						keyed.Tag = node;
						return keyed;
					}

					// Schema paths use backslashes; XPath needs forward slashes.
					nodes = _node.SelectNodes(setting.Path.Replace('\\','/'));

					if(nodes == null || nodes.Count == 0)
						return null;

					Array values = Array.CreateInstance(setting.ValueType, nodes.Count);
					int i = 0;
					foreach(XmlNode node1 in nodes)
					{
						if(setting.ValueType == typeof(string))
							values.SetValue(setting.Manager.ReplaceVariables(node1.InnerXml), i++);
						else
							values.SetValue(setting.ConvertFromString(node1.InnerXml), i++);
					}

					RetrievedSetting rs = new RetrievedSetting(setting, key, values, this);
					rs.Tag = nodes;
					return rs;
				}
			}
			else
			{
				XmlNode node = GetElementNode(key, setting);
				
				if(node == null)
					return null;
				
				
				string nodeValue;
				if(setting is SettingsSchemaValue)
					nodeValue = node.Value;
				else
					nodeValue = node.InnerXml;

				RetrievedSetting rs = new RetrievedSetting(setting, key, setting.ConvertFromString(nodeValue), this);
				rs.Tag = node;
				return rs;
			}
		}

		private XmlNode GetElementNode(string key, SettingsSchemaObject setting)
		{
			// Build up the xml statement required to execute GetNode
			SettingsSchemaElement element = setting as SettingsSchemaElement;
			SettingsSchemaValue value = null;
			if(element == null)
			{
				value = setting as SettingsSchemaValue;
				element = value.Element;
			}

			StringBuilder xpath = new StringBuilder();
			while(element != null)
			{
				if(xpath.Length > 0)
					xpath.Insert(0, '/');

				if(element.Key != null)
				{
					// Inserts run in reverse, building e.g. Name[@Key='key'] at the front; the key
					// is embedded unescaped, so a key containing a quote breaks the expression.
					xpath.Insert(0, "']");
					xpath.Insert(0, key);
					xpath.Insert(0, "='");
					xpath.Insert(0, element.Key);
					xpath.Insert(0, "[@");
				}

				xpath.Insert(0, element.Name);

				element = element.ParentElement;
			}

			XmlNode returnNode = _node.SelectSingleNode(xpath.ToString());
			if(returnNode != null && value != null)
				returnNode = returnNode.Attributes[value.Name];
			return returnNode;
		}

		public override string[] GetKeys(SettingsSchemaObject setting)
		{
			if(_checkedForFile && _node == null)
				return null;

			LoadNodeInternal(true);
			
			if(_node == null)
				return null;
			SettingsSchemaElement element = setting as SettingsSchemaElement;
			SettingsSchemaElement keyElement = element;
			if(element == null)
				return null;
			if(!element.RequiresKey)
				return null;


			StringBuilder xpath = new StringBuilder();
			while(element != null)
			{
				if(xpath.Length > 0)
					xpath.Insert(0, '/');
				
				xpath.Insert(0, element.Name);

				element = element.ParentElement;
			}


			XmlNodeList nodes = _node.SelectNodes(xpath.ToString());
			if(nodes == null || nodes.Count == 0)
				return null;

			ArrayList keys = new ArrayList();
			// Elements without the key attribute are skipped; an empty result yields null rather
			// than an empty array.
			foreach(XmlNode node in nodes)
				if(node.Attributes[keyElement.Key] != null)
					keys.Add(node.Attributes[keyElement.Key].Value);
			if(keys.Count > 0)
				return keys.ToArray(typeof(string)) as string[];
			return null;
		}

		public override bool SaveSetting(SettingsSchemaObject setting, string key, RetrievedSetting existingSetting, object value, bool throwOnError)
		{
			if(setting == null)
				throw new ArgumentNullException("setting");

			if(this.IsReadOnly)
				if(throwOnError)
					throw new SettingsException("E_SettingsReadOnly", null, this.Source);
				else
					return false;

			if(_needReload)
			{
				// Could potentially lead to overwriting another change, but since this
				// can only occur INSTEAD of calling .Reload or Manager.Reload, that
				// seem like fair behavior.
				_node = null;
				_checkedForFile = false;
				_needReload = false;
				// The existing setting's node belongs to the document just dropped.
				existingSetting = null;
			}

			if(setting.AllowMultiple)
			{
				if(setting is SettingsSchemaValue)
				{
					XmlNode node = null;
					if(existingSetting != null)
						node = existingSetting.Tag as XmlNode;
					if(node == null)
						node = CreateRootNode(setting, key, throwOnError, false);

					int dot = setting.Path.LastIndexOf('@');
					string prefix = setting.Path.Substring(dot+1);
					// First, remove any attributes we don't need
					for(int i = 0; i < node.Attributes.Count; i++)
					{
						XmlAttribute attr = node.Attributes[i];
						if(attr.Name.StartsWith(prefix))
						{
							node.Attributes.Remove(attr);
							i--;
						}
					}
					if(value != null)
					{
						if(value is Array)
						{
							int j = 1;
							foreach(object item in (Array)value)
							{
								// Attributes are renumbered from 1, e.g. three items become Item1,
								// Item2, Item3.
								XmlAttribute attr = node.OwnerDocument.CreateAttribute(prefix + j++);
								attr.Value = setting.ConvertToString(item);
								node.Attributes.Append(attr);
							}
						}
						else
						{
							XmlAttribute attr = node.OwnerDocument.CreateAttribute(prefix + "1");
							attr.Value = setting.ConvertToString(value);
							node.Attributes.Append(attr);
						}
					}
				}
				else
				{
					XmlNodeList nodes = null;
					if(existingSetting != null)
						nodes = existingSetting.Tag as XmlNodeList;

					// If there's a file we should be looking at, try reloading it
					this.LoadNodeInternal(throwOnError);

					if(value == null)
					{
						// Clearing a value when there is no document needs no save.
						if(_node == null)
							return true;
				
						if(nodes != null)
						{
							foreach(XmlNode node in nodes)
								if(node != null && node.ParentNode != null)
									node.ParentNode.RemoveChild(node);
						}
						else
						{
							XmlNode node = existingSetting != null ? existingSetting.Tag as XmlNode : null;
							if(node != null && node.ParentNode != null)
								node.ParentNode.RemoveChild(node);
						}
					}
					else
					{
						if(nodes == null && _node != null)
							nodes = _node.SelectNodes(setting.Path.Replace('\\','/'));

						if(nodes != null)
						{
							foreach(XmlNode node in nodes)
								if(node != null && node.ParentNode != null)
									node.ParentNode.RemoveChild(node);
						}

						if(value is Array)
						{
							// Allow multiple items.  Create each separately
							foreach(object val in ((Array)value))
							{
								// createNew is true so each item gets its own sibling element
								// rather than reusing the first.
								XmlNode node = CreateRootNode(setting, key, throwOnError, true);
								node.InnerXml = setting.ConvertToString(val);
							}
						}
						else
						{
							XmlNode node = CreateRootNode(setting, key, throwOnError, false);
							node.InnerXml = setting.ConvertToString(value);
						}
					}
				}
			}
			else
			{
				XmlNode node = null;
				if(existingSetting != null)
					node = existingSetting.Tag as XmlNode;

				if(node == null)
					node = CreateRootNode(setting, key, throwOnError, false);

				if(setting is SettingsSchemaElement)
					node.InnerXml = setting.ConvertToString(value);
				else
					node.Value = setting.ConvertToString(value);
			}


			string filename = GetFilePath();
			string folder = Path.GetDirectoryName(filename);
			if(!Directory.Exists(folder))
				Directory.CreateDirectory(folder);
			// Nodes merged from include files are left out of the saved copy.
			XmlDocument saved = (XmlDocument)_node.OwnerDocument.CloneNode(true);
			foreach(XmlNode includedNode in saved.SelectNodes("//*[@_imported]"))
				includedNode.ParentNode.RemoveChild(includedNode);
			saved.Save(filename);

			// Shared isolation levels open access to the file only when it is first created.
			if((this.Isolation & (SettingIsolation.Application|SettingIsolation.AllUsers)) != 0 && !_fileExisted)
				Toolbox.GrantEveryoneAccess(filename);
			_fileExisted = true;

			return true;
		}

		private XmlNode CreateRootNode(SettingsSchemaObject setting, string key, bool throwOnError, bool createNew)
		{
			LoadNodeInternal(throwOnError);
			// A fresh document with a Settings root is used when the file is missing, whether
			// its absence was found by a throwing load or a quiet one.
			if(_node == null)
			{
				// Create a new document
				XmlDocument doc = new XmlDocument();
				doc = new XmlDocument();
				doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
				_node = doc.CreateElement("Settings");
				doc.AppendChild(_node);
			}

			ArrayList stack = new ArrayList();
			SettingsSchemaValue value = setting as SettingsSchemaValue;
			SettingsSchemaElement element = value == null ? setting as SettingsSchemaElement : value.Element;
			while(element != null)
			{
				// Elements are collected from leaf to root, then walked in reverse to create
				// parents first.
				stack.Add(element);
				element = element.ParentElement;
			}
			XmlNode node = null;
			XmlNode current = _node;
			XmlDocument doc2 = _node.OwnerDocument;
			for(int i = stack.Count-1; i >= 0; i--)
			{
				SettingsSchemaElement element1 = stack[i] as SettingsSchemaElement;
				string xpath;
				if(element1.Key != null)
					xpath = element1.Name + "[@" + element1.Key + "='" + key + "']";
				else
					xpath = element1.Name;

				// Existing elements along the path are reused, except the last one when createNew
				// asks for a new one; only missing ones are created, with the key attribute added
				// when the schema defines one.
				node = createNew && i == 0 ? null : current.SelectSingleNode(xpath);
				if(node == null)
				{
					node = doc2.CreateElement(element1.Name);
					current.AppendChild(node);
					if(element1.Key != null)
					{
						XmlAttribute attr = doc2.CreateAttribute(element1.Key);
						attr.Value = key;
						node.Attributes.Append(attr);
					}
				}
				current = node;
			}
			if(value != null && !setting.AllowMultiple)
				// If we're setting a multiple value, we can leave the last node alone.
				// But for single value, we have to return an attribute
			{
				// A new attribute is always appended here, so a single value gets its own
				// attribute on the innermost element.
				node = doc2.CreateAttribute(value.Name);
				current.Attributes.Append(node as XmlAttribute);
			}
			return node;
		}

		public override RetrievedSetting RecheckSetting(RetrievedSetting setting)
		{
			// Without a pending change the same retrieved setting is returned unchanged.
			if(_needReload)
			{
				_node = null;
				_checkedForFile = false;
				_needReload = false;
	
				return GetSetting(setting.SchemaObject, setting.Key);
			}
			else
				return setting;
		}
	}
}
