/*
 * Defines the base that pluggable application components derive from. It supplies defaults for
 * display names, icons, licensing and removal, plus empty lifecycle and content hooks that
 * subclasses override. The built-in flag set at construction drives CanRemove, BuiltIn and the
 * default IsLicensed. LoadAtStartup is kept in the shared DomSettings store, keyed by the runtime
 * type's full name, so every instance of one component type reads and writes the same entry.
 */
using System.Drawing;
using Elrora.Shared;
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
    public abstract class ApplicationComponent
    {
        /// <summary>
        /// Fixed at construction; by default a built-in component is neither removable nor
        /// licensed.
        /// </summary>
        private bool _builtIn;
        private Image _smallIcon;

        public ApplicationComponent(bool builtIn)
        {
            _builtIn = builtIn;
        }

        public virtual string Description
        {
            get { return ""; }
        }

        public virtual string Name
        {
            // Uses the runtime subclass's name without its namespace, so each derived type gets
            // its own default.
            get { return this.GetType().Name; }
        }

        public virtual string ShortName
        {
            get { return Name; }
        }

        public virtual bool CanRemove
        {
            get { return ! this._builtIn; }
        }

        public bool BuiltIn
        {
            get { return _builtIn; }
        }

        public bool LoadAtStartup
        {
            // A component with no settings entry yet reads as false; only the setter adds the
            // entry.
            get
            {
                DomSettings.Dom.Component comp = DomSettings.Dom.Components[this.GetType().FullName];
                return comp != null && comp.Load;
            }
            set
            {
                DomSettings.Dom.Component comp = DomSettings.Dom.Components[this.GetType().FullName];
                if (comp == null)
                    comp = DomSettings.Dom.Components.Add(this.GetType().FullName);

                comp.Load = value;
            }
        }

        public virtual ImageOrIndex Icon
        {
            get { return null; }
        }

        public virtual Image SmallIcon
        {
            get
            {
                // The bitmap is built the first time an icon with a value is available, then
                // cached, so later changes to Icon don't update it. While Icon or its value is
                // null, the result is null and the check repeats on the next read.
                if (_smallIcon == null && Icon != null && Icon.Value != null)
                {
                    _smallIcon = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    using (Graphics g = Graphics.FromImage(_smallIcon))
                    {
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                        Image img = Icon.ToImage();
                        // Scales the whole source image into the 16x16 target, so a 32x32 icon is
                        // drawn at half size.
                        g.DrawImage(img, new Rectangle(0, 0, 16, 16), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                    }
                }

                return _smallIcon;
            }
        }

        public virtual bool IsLicensed
        {
            get { return !this.BuiltIn; }
        }

        public virtual void Added()
        {
        }

        public virtual void Removed()
        {
        }

        public abstract void Initialize();

        public virtual void LazyInitialize()
        {
        }

        public virtual void Uninitialize()
        {
        }

        public virtual Control CreateWelcomeControl()
        {
            return null;
        }

        public virtual string GetLicenseInfo()
        {
            return null;
        }

        public virtual string[] GetDefaultScriptImports()
        {
            // Defaults to the component's own namespace; for example, a type in A.B yields the
            // one-item array {"A.B"}.
            return new string[] { this.GetType().Namespace };
        }

        public virtual string MakeGettingStartedHtml(string section, int priority)
        {
            return null;
        }
    }
}
