/*
 * Matches URIs by scheme and turns a resource request into a call to DomApplication.ShowHelp
 * against the active document.
 */
using System;
using System.IO;
using System.Collections;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
    /// <summary>
    /// Handles garrovel-help links by opening help instead of returning page content.
    /// </summary>
    public class HelpCustomProtocol : ICustomProtocol
    {
        private Hashtable _compiledScripts = new Hashtable();

        public HelpCustomProtocol()
		{
		}

        public virtual bool Navigate
        {
            get { return false; }
        }

        public virtual string Scheme
        {
            get { return "garrovel-help"; }
        }

        public bool CanProcessUri(Uri uri)
        {
            // The scheme is compared case-insensitively over the length of Scheme.
            return String.Compare(uri.Scheme, 0, this.Scheme, 0, this.Scheme.Length, true) == 0;
        }

        public virtual Stream GetResourceStream(Uri uri)
        {
            try
            {
                // The query keeps its leading '?', so path /topic.htm with query ?start=intro
                // becomes /topic.htm?#intro.
                string address = uri.AbsolutePath + uri.Query.Replace("start=", "#");
                DomApplication.ShowHelp(address, Document.Active);
            }
            catch (Exception ex)
            {
                // Errors go to the exception manager rather than being thrown, and null is
                // returned either way.
                ExceptionManager.Process(ex);
            }
            return null;
        }
    }
}
