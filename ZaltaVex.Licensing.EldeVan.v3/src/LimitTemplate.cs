/*
 * Wraps either a ready Limit instance or a custom-limit settings entry. A custom entry is resolved
 * lazily: the first read of Limit loads the named assembly, finds the type and creates an
 * instance. Name and Description come from the instance when there is one, otherwise from the
 * settings entry.
 */
using System;
using ZaltaVex.Licensing.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    public class LimitTemplate
    {
        private Limit _limit;
        private Settings.EldeVan.CustomLimit _customLimit;
        private bool _loadAttempted;

        public LimitTemplate(Limit limit)
        {
            _limit = limit;
        }

        public LimitTemplate(Settings.EldeVan.CustomLimit customLimit)
        {
            _customLimit = customLimit;
        }

        public Limit Limit
        {
            get
            {
                // Loads implicitly only once; after a failed attempt Limit stays null, and Name
                // and Description fall back to the settings entry.
                if ((_limit == null) && (_customLimit != null) && !_loadAttempted)
                    LoadCustomLimit(false);

                return _limit;
            }
        }

        public Settings.EldeVan.CustomLimit CustomLimit
        {
            get { return _customLimit; }
        }

        public bool LoadAttempted
        {
            get { return _loadAttempted; }
        }

        public string Description
        {
            get
            {
                // Reads the Limit property rather than the field so that this can trigger the lazy
                // load.
                if (Limit != null)
                    return _limit.Description;
                else
                    return _customLimit.Description;
            }
        }

        public string Name
        {
            get
            {
                if (Limit != null)
                    return _limit.Name;
                else
                    return _customLimit.Name;
            }
        }

        private LimitEditorAttribute _lea;
        public LimitEditorAttribute Lea
        {
            get
            {
                // A found attribute is cached; a null result is looked up again on each read.
                if ((_lea == null) && (Limit != null))
                    _lea = Attribute.GetCustomAttribute(_limit.GetType(), typeof(LimitEditorAttribute)) as LimitEditorAttribute;

                return _lea;
            }
        }

        public void LoadCustomLimit(bool showError)
        {
            try
            {
                // Set before any work so that a thrown exception still marks the attempt.
                _loadAttempted = true;
                if ((_limit != null) || (_customLimit == null))
                    return;

                Elrora.Shared.TypeHelper.LoadAssemblyFrom(_customLimit.Assembly);
                Type t = Elrora.Shared.TypeHelper.FindType(_customLimit.Type, true);
                // The `as` cast leaves _limit null if the created type is not a Limit.
                _limit = Activator.CreateInstance(t) as Limit;

                // Resolves the editor type now, so a failure finding it reaches the same catch.
                LimitEditorAttribute lea = Lea;
                if ((lea != null) && (lea.Type != null))
                    Elrora.Shared.TypeHelper.FindType(lea.Type, true);
            }
            catch (Exception ex)
            {
                // showError chooses between a message box and handing the exception to the
                // exception manager.
                if (showError)
                    Elrora.Shared.MessageBoxEx.ShowException(ex);
                else
                    Elrora.Shared.ExceptionManager.Process(ex, true);
            }
        }
    }
}
