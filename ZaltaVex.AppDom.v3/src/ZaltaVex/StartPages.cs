/*
 * Opens start pages in browser documents and launches registered applications. Pages are
 * registered on the shared PageLoader exposed by Page, and ShowStartPage opens a document whose
 * address names that loader's indexer. LaunchApp resolves a class name in HKEY_CLASSES_ROOT to its
 * open command and starts the executable part of it.
 */
using System;
using ZaltaVex.AppDom.v3;
using Elrora.Shared;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;

namespace ZaltaVex
{
    public static class StartPages
    {
        private static readonly PageLoader _page;

        static StartPages()
        {
            _page = new PageLoader();
        }

        public static object GettingStarted
        {
            get { return _page["GettingStarted"]; }
        }
        

        public static PageLoader Page
        {
            get { return _page; }
        }

        public static void ShowStartPage(string page)
        {
            // For page "Intro" the address is dls:ZaltaVex.StartPages.Page["Intro"].
            ShowStartPageInternal(string.Format("dls:ZaltaVex.StartPages.Page[\"{0}\"]", page));
        }

        public static void ShowStartPageInternal(string address)
        {
            // Each call creates and adds a new document titled Start; no existing one is reused.
            Document document = new Document(DomApplication.DocumentTypes["BROWSER"], null, address, "Start");
            DomApplication.Documents.Add(document);
            document.Show();
        }

        public static void ShowGettingStarted()
        {
            ShowStartPageInternal("dls:ZaltaVex.StartPages.GettingStarted");
        }

        public static void LaunchApp(string command)
        {
            // A missing key or a missing default value ends the method silently.
            using (RegistryKey friendlyKey = Registry.ClassesRoot.OpenSubKey(command))
            {
                if (friendlyKey != null)
                {
                    using (RegistryKey commandKey = friendlyKey.OpenSubKey("shell\\open\\command"))
                    {
                        if (commandKey != null)
                            command = commandKey.GetValue(null) as string;
                        else
                            return;
                    }
                }
                else
                    return;
            }

            if (command == null)
                return;
            // A leading quote takes the text up to the next quote, so "C:\Tools\tool.exe" "%1"
            // gives C:\Tools\tool.exe. A quote later in the string makes the value cut at the
            // first space instead, and with no quote the whole value is used.
            int start = command.IndexOf('"');
            if (start != -1)
            {
                if (start == 0)
                {
                    int end = command.IndexOf('"', start + 1);
                    if (end == -1)
                        return;
                    command = command.Substring(start + 1, end - start - 1);
                }
                else
                {
                    start = command.IndexOf(' ');
                    if (start == -1)
                        return;
                    command = command.Substring(0, start);
                }
            }

            try
            {
                // Starts the program with empty arguments; failures are shown in a message box
                // instead of being thrown.
                Process.Start(command, "");
            }
            catch (Exception ex)
            {
                MessageBoxEx.ShowException(ex);
            }
        }
    }
}
