using System;
using System.Xml;
using System.Text;
using System.Reflection;

namespace Elrora.Shared
{
	/// <summary>
	/// Contains two things, a schema, which is the structure of the settings, and sources, which can get and set settings
	/// values.
	/// </summary>
	public class SettingsSchema
	{
		SettingsSchemaElementCollection _elements;
		SettingsSchemaSourceCollection _sources;
		string _genName;
		string _genNamespace;
		internal SettingsManager _manager;

		public SettingsSchema() : this(null)
		{
		}

		/// <summary>
		/// Constructs an empty Schema. 
		/// </summary>
		public SettingsSchema(SettingsManager manager)
		{
			_manager = manager;
			_elements = new SettingsSchemaElementCollection((SettingsSchemaElement) null, this);
			_sources = new SettingsSchemaSourceCollection(this);
		}

		/// <summary>
		/// Gets the elements which are part of this schema (the root elements)
		/// </summary>
		public SettingsSchemaElementCollection Elements
		{
			get { return _elements; }
		}

		/// <summary>
		/// Gets the sources which are part of this schema
		/// </summary>
		public SettingsSchemaSourceCollection Sources
		{
			get { return _sources; }
		}

		private Version _version = CurrentVersion;

		/// <summary>
		/// Gets and sets the version of this schema
		/// </summary>
		/// <remarks>This is not the schema version, but the actual version of the schema document</remarks>
		public Version Version
		{
			get { return _version; }
			set { _version = value; }
		}

		/// <summary>
		/// Schemas written without a version attribute are read as this version.
		/// </summary>
		public static readonly Version CurrentVersion = new Version(1,0);

		/// <summary>
		/// Gets and sets the value of the GenName attribute for this schema.
		/// </summary>
		public string GenName
		{
			get { return _genName; }
			set { _genName = value; }
		}

		/// <summary>
		/// Gets and sets the value of the GenNamespace attribute for this schema.
		/// </summary>
		public string GenNamespace
		{
			get { return _genNamespace; }
			set { _genNamespace = value; }
		}

		public Assembly Assembly
		{
			get
			{
				if (_manager != null)
				{
					return _manager.Assembly;
				}
				return null;
			}
		}

		public SettingsManager Manager
		{
			get
			{
				return _manager;
			}
		}

		// -------- Schema operations

		/// <summary>
		/// Finds the schema object at the given path, or null if it doesn't exist
		/// </summary>
		public SettingsSchemaObject FindSchemaObject(string path)
		{
			// The first component must be a root element. A component starting with '@' ends the
			// walk with a value of the current element, and anything after it is ignored. For
			// example "A/B/@C" returns value C of child B.
			if (path == null || path.Length == 0)
			{
				return null;
			}

			// get each element in the string, which represents an element path component
			string[] split = path.Split('/', '\\');
			if (split.Length == 0)
			{
				return null;
			}

			// check whether we have any elements at all
			SettingsSchemaElement element = _elements.GetByName(split[0]);
			if (element == null)
			{
				return null;
			}

			// traverse each of the sub elements until we either fail or find a submatch
			for (int ix = 1; ix < split.Length; ix++)
			{
				string sub = split[ix];

				// check if this element is supposed to be a value
				if (sub.Length > 0 && sub[0] == '@')
				{
					// we've found a value, go get it and return it
					return element.Values.GetByName(sub.Substring(1));
				}

				// see if the child we're looking for exists
				element = element.Children.GetByName(sub);
				if (element == null)
				{
					// no it doesnt, return null
					return null;
				}
			}

			// whatever we were looking for is probably an element
			return element;
		}

		// -------- Reading/writing schemas handled by these methods, for the actual XML parsing and such, see the
		//          Element and Source stuff.

		/// <summary>
		/// Saves this schema to the given file
		/// </summary>
		/// <param name="path"></param>
		public void Save(string path)
		{
			// written as UTF-8 without a byte order mark
			using (XmlTextWriter xw = new XmlTextWriter(path, new UTF8Encoding(false)))
			{
				// the indentation style is tabbed not spaces
				xw.IndentChar = '\t';
				xw.Indentation = 1;
				xw.Formatting = Formatting.Indented;

				xw.WriteStartDocument();

				WriteToXml(xw);

				// gotta close it manually because it's left open at the end (so that this method
				// can be used to write a sample settings file in the middle of a file in case you
				// wanted to do it that way for some reason)
				xw.Close();
			}
		}

		/// <summary>
		/// Writes the schema information to the given XmlWriter
		/// </summary>
		public void WriteToXml(XmlWriter writer)
		{
			writer.WriteStartElement("Schema");
			writer.WriteAttributeString("version", _version.ToString());
			if (_genName != null)
			{
				writer.WriteAttributeString("genName", _genName);
			}
			if (_genNamespace != null)
			{
				writer.WriteAttributeString("genNamespace", _genNamespace);
			}

			// write out our sources
			foreach (SettingsSchemaSource src in _sources)
			{
				src.WriteToXml(writer);
			}

			// write out the elements
			foreach (SettingsSchemaElement el in _elements)
			{
				el.WriteToXml(writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Loads a schema from the given file
		/// </summary>
		public void Load(string path)
		{
			// lets try to open that file (could fail if you don't have permissions to do it)
			using (XmlTextReader reader = new XmlTextReader(path))
			{
				// With no resolver, the file is read without fetching any external resource it
				// references.
				reader.XmlResolver = null;
				ReadFromXml(reader);
			}
		}

		/// <summary>
		/// Reads the schema information from the give file
		/// </summary>
		/// <param name="reader">An XmlReader that is positioned at the start of an element (thus ReadStartElement on the reader should succeed)</param>
		public void ReadFromXml(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			try
			{
				reader.MoveToContent();

				if (reader.Name != "Schema")
				{
					SettingsManager.ThrowReaderError(reader, "E_SettingsInvalidSchemaExpectingElement", null, "Schema");
				}

				string version = reader.GetAttribute("version");
				if (version != null)
				{
					_version = new Version(version);
				}
				else
				{
					_version = CurrentVersion;
				}

				// get the optional generation settings (genName, genNamespace)
				_genName = reader.GetAttribute("genName");
				_genNamespace = reader.GetAttribute("genNamespace");

				// start fresh
				_elements.Clear();
				_sources.Clear();

				// An empty <Schema/> has nothing more to read.
				if (reader.IsEmptyElement)
				{
					reader.Read();
					return;
				}

				// skip the element itself
				reader.ReadStartElement("Schema");

				// Each child is read by its own ReadFromXml, which leaves the reader on the node
				// after it; MoveToContent then skips whitespace and comments, so indented and
				// compact documents read alike.
				while (true)
				{
					reader.MoveToContent();
					if (reader.EOF || reader.NodeType == XmlNodeType.EndElement)
						break;
					switch (reader.Name)
					{
						case "Element":
						{
							// read in an element
							SettingsSchemaElement element = new SettingsSchemaElement();
							// The child is added before it is read, so it is already attached to
							// this schema while it parses its own XML.
							_elements.Add(element);
							element.ReadFromXml(reader);
							break;
						}
						case "Source":
						{
							// read in a source
							SettingsSchemaSource source = new SettingsSchemaSource();
							_sources.Add(source);
							source.ReadFromXml(reader);
							break;
						}
						default:
							SettingsManager.ThrowReaderError(reader, "E_SettingsInvalidSchemaUnknownElement", null, reader.Name);
							break;
					}
				}

				reader.ReadEndElement();
			}
			catch (System.Exception e)
			{
				// Any failure, including a bad version string, is turned into a parse error tied
				// to the reader.
				SettingsManager.ThrowReaderError(reader, "E_SettingsParseError", e);
			}
		}
	}
}
