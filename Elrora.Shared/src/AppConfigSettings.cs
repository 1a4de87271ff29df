using System.Configuration;
using System.Xml;
using System.Xml.XPath;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using SysConfig = System.Configuration;

namespace Elrora.Shared
{
	/// <summary>
	/// Config settings gets it's values from App.Config
	/// </summary>
	public class AppConfigSettings : XmlSettings, IConfigurationSectionHandler
	{
		/// <summary>
		/// Holds a node set by callers. LoadNode reads from ConfigurationManager and does not use
		/// it.
		/// </summary>
		XmlNode _xmlNode;

		#region "Overrides of XmlSettings"

		/// <summary>
		/// Reads the node associated with the source (if any) from the configuration.
		/// </summary>
		protected override XmlNode LoadNode(bool throwOnError)
		{
			// ConfigurationManager.GetSection should return the node associated with the exe config file
			XmlNode node = ConfigurationManager.GetSection(Source) as XmlNode;

			return node;
		}

		/// <summary>
		/// Gets the file path of the config file associated with these settings
		/// </summary>
		/// <returns></returns>
		protected override string GetFilePath()
		{
			XmlNode node = Node;
			if (node == null)
			{
				return null;
			}

			XmlDocument doc = node.OwnerDocument;

			// try to get the filename from the document itself (if it implements this interface)
			SysConfig.Internal.IConfigErrorInfo cfgInfo = doc as SysConfig.Internal.IConfigErrorInfo;
			if (cfgInfo != null)
			{
				return cfgInfo.Filename;
			}

			return null;
		}

		#endregion

		#region "XML Section Processing"

		/// <summary>
		/// Processes the Elrora.Shared section from the config file.  This is called automatically by the .NET framework from
		/// the ConfigurationManager.  We just return the section so we can get the data from it later.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="configContext"></param>
		/// <param name="section"></param>
		public static object ProcessConfig(object parent, object configContext, XmlNode section)
		{
			// The raw section node is kept as is. Parsing is left to XmlSettings when the settings
			// are read.
			return section;
		}

		/// <summary>
		/// Handles the settings section.  This is called automatically by the .NET framework from
		/// the ConfigurationManager and simply hands the section over to ProcessConfig.
		/// </summary>
		/// <param name="parent">The configuration settings in a corresponding parent configuration section.</param>
		/// <param name="configContext">The configuration context when called from the ASP.NET configuration system. Otherwise, this parameter is reserved and is a null reference.</param>
		/// <param name="section">The XmlNode that contains the configuration information from the configuration file. Provides direct access to the XML contents of the configuration section.</param>
		/// <returns>The XML node of the section, to be read later.</returns>
		object IConfigurationSectionHandler.Create(object parent, object configContext, XmlNode section)
		{
			return ProcessConfig(parent, configContext, section);
		}

		#endregion

		#region "Public Properties"

		/// <summary>
		/// Gets and sets the XML node for these settings.
		/// </summary>
		public XmlNode XmlNode
		{
			get { return _xmlNode; }
			set { _xmlNode = value; }
		}

		/// <summary>
		/// Gets and sets the isolation level for this storage mechanism.
		/// </summary>
		public override SettingIsolation Isolation
		{
			get { return SettingIsolation.Config; }
			set { }
		}

		/// <summary>
		/// Gets and sets whether these settings are read only
		/// </summary>
		public override bool IsReadOnly
		{
			// Configuration file values can only be read. The setter ignores what it is given.
			get { return true; }
			set { }
		}

		#endregion
	}
}
