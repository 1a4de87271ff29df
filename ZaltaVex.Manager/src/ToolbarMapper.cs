/*
 * Keeps an Infragistics UltraToolbarsManager in step with a command model. AttachEvents builds one
 * shared tool per Command, with the Command kept in SharedProps.Tag. It places instances of those
 * tools on toolbars, ribbon tabs and groups, popup menus and galleries as each CommandBar directs,
 * then subscribes to the model's change events so later adds, removes and property changes are
 * mirrored. In the other direction, tool clicks, list picks, option checks, text edits, Enter
 * presses and dropdowns are passed back to the matching Command, with TargetElement or the active
 * document as the target. The manager's own tooltips are switched off and replaced by PowerTip
 * popups driven by a timer from mouse enter and leave events; the last tipped command with an F1
 * topic becomes the subject of F1 help. Construct the mapper, then call AttachEvents;
 * RemoveOrphanedTools re-links or drops tools and toolbars whose Tag is empty.
 */
namespace ZaltaVex.Manager {
    using System;
    using System.Reflection;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;
    using Infragistics.Win.UltraWinToolbars;
    using ZaltaVex.AppDom.v3;
    using Infragistics.Win;
    using Infragistics.Win.ImageAndTextUIElement;
    using Elrora.Shared;

    /// <summary>
    /// UI objects link back to the model through Tag properties. Tools carry their Command in
    /// SharedProps.Tag, ribbon tabs their CommandBar, ribbon groups their CommandGroup and gallery
    /// items their Command. The click and dropdown handlers fall back to a DomApplication lookup by
    /// key when a tool or gallery item has no tag, and store the result in that tag.
    /// </summary>
    public class ToolbarMapper {
        /// <summary>
        /// Shows every tooltip for the manager's tools, since AttachEvents turns off the manager's
        /// built-in ones.
        /// </summary>
        PowerTip _tips;
        UltraToolbarsManager _manager;
        Control _host;
        /// <summary>
        /// Forms other than MainForm.TheForm whose HelpRequested and KeyDown the tip timer has
        /// hooked; the list keeps each form from being hooked twice.
        /// </summary>
        ArrayList _attachedForms = new ArrayList();
        CommandCollection _commands;
        CommandBarCollection _commandBars;
        /// <summary>
        /// Element passed to command clicks, Enter commits and gallery clicks; when null,
        /// Document.Active is used instead.
        /// </summary>
        Element _targetElement;
        /// <summary>
        /// Command of the last tip shown that had a resolved F1 topic; set back to null when a tip
        /// is shown for a command without one.
        /// </summary>
        Command _f1HelpCommand;

        /// <summary>
        /// Only stores references and configures the tip control; nothing is built or subscribed
        /// until AttachEvents. Either collection may be null, and AttachEvents skips whichever is
        /// null.
        /// </summary>
        public ToolbarMapper(UltraToolbarsManager manager, Control host, CommandCollection commands, CommandBarCollection commandBars) {
            _manager = manager;
            _host = host;
            _commandBars = commandBars;
            _commands = commands;

            _tips = new PowerTip();
            _tips.InterceptContainer = host;

            // PowerTip needs the owning form; if the host is not on a form yet, SupplyForm is
            // deferred until a ParentChanged finds one.
            Form f = host.FindForm();
            if(f == null) {
                host.ParentChanged += new EventHandler(host_ParentChanged);
            }
            else {
                _tips.SupplyForm(f);
            }

            // Delays are in milliseconds. InitialDelay also becomes the tip timer's interval, and
            // ReshowDelay is the window in which moving to another element shows its tip at once.
            _tips.InitialDelay = 900;
            _tips.AutoPopDelay = 20000;
            _tips.ReshowDelay = 300;
            _tips.Style = PowerTipStyle.Classic;
            _tips.UseFading = true;
            _tips.ShowArrow = false;
		}

        /// <summary>
        /// Unhooks itself after the first parent change that reaches a form, so SupplyForm runs
        /// once; changes that still leave the host off a form keep it waiting.
        /// </summary>
        void host_ParentChanged(object sender, EventArgs e) {
            Form parent = ((Control)sender).FindForm();
            if(parent != null) {
                _tips.SupplyForm(parent);
                ((Control)sender).ParentChanged -= new EventHandler(host_ParentChanged);
            }
        }

        public UltraToolbarsManager Manager {
            get {
                return _manager;
            }
        }

        public Control Host {
            get {
                return _host;
            }
        }

        public CommandCollection Commands {
            get {
                return _commands;
            }
        }

        public CommandBarCollection CommandBars {
            get {
                return _commandBars;
            }
        }

        public Element TargetElement {
            get {
                return _targetElement;
            }
            set {
                _targetElement = value;
            }
        }

        public Command F1HelpCommand {
            get {
                return _f1HelpCommand;
            }
        }

        public bool IsTipVisible {
            get {
                return _tips.IsTipVisible;
            }
        }

        /// <summary>
        /// Each call adds another copy of every handler, so it is called once per mapper. Model
        /// events are hooked first, then the manager's tooltip and click events, then every
        /// existing command and bar is built.
        /// </summary>
        public void AttachEvents() {
            if(_commands != null) {
                _commands.Changed += new CollectionEventHandler(Commands_Changed);
                _commands.ItemVisibleChanged += new ElementEventHandler(Commands_ItemVisibleChanged);
                _commands.ItemSelectedChanged += new ElementEventHandler(Commands_ItemSelectedChanged);
                _commands.ItemChanged += new PropertyChangeEventHandler(Commands_ItemChanged);
                _commands.ItemEnabledChanged += new ElementEventHandler(Commands_ItemEnabledChanged);

                // Both collections map their batch start and end onto BeginUpdate and EndUpdate,
                // so a batch of model changes is applied to the manager inside one update block.
                _commands.Updating += new EventHandler(Commands_Updating);
                _commands.Updated += new EventHandler(Commands_Updated);
            }

            if(_commandBars != null) {
                _commandBars.Changed += new CollectionEventHandler(CommandBars_Changed);
                _commandBars.ItemVisibleChanged += new ElementEventHandler(CommandBars_ItemVisibleChanged);
                _commandBars.ItemChanged += new PropertyChangeEventHandler(CommandBars_ItemChanged);
                _commandBars.ItemShown += new ElementEventHandler(CommandBars_ItemShown);

                _commandBars.Updating += new EventHandler(Commands_Updating);
                _commandBars.Updated += new EventHandler(Commands_Updated);
            }

            // Turns off built-in tips for tools and for ribbon groups; manager_MouseEnterElement
            // and the timer show PowerTips in their place.
            _manager.ShowToolTips = false;
            _manager.Ribbon.GroupSettings.ShowToolTips = DefaultableBoolean.False;

            _manager.MouseEnterElement += new UIElementEventHandler(manager_MouseEnterElement);
            _manager.MouseLeaveElement += new UIElementEventHandler(manager_MouseLeaveElement);
            _manager.ToolClick += new ToolClickEventHandler(_manager_ToolClick);
            _manager.BeforeToolDropdown += new BeforeToolDropdownEventHandler(_manager_BeforeToolDropdown);
            _manager.AfterToolCloseup += new ToolDropdownEventHandler(_manager_AfterToolCloseup);

            // Every command gets its shared tool before any bar places instances;
            // autoAddToMainToolbar only matters when there are no command bars.
            if(_commands != null) {
                foreach(Command cmd in _commands) {
                    AddCommand(cmd, true);
                }
            }

            if(_commandBars != null) {
                foreach(CommandBar bar in _commandBars) {
                    AddCommandBar(bar);
                }
            }

            _manager.ToolKeyDown += new ToolKeyEventHandler(_manager_ToolKeyDown);

            _manager.ShowToolTips = false;
        }

        /// <summary>
        /// Only IsEnabled is handled. Every group on the bar's tab recomputes its tools' enabled
        /// state; bars without a tab in the visible ribbon are ignored.
        /// </summary>
        void CommandBars_ItemChanged(object sender, PropertyChangeEventArgs e) {
            CommandBar bar = e.Element as CommandBar;

            RibbonTab tab = FindTab(bar);
            if(tab != null) {
                switch(e.Property) {
                case "IsEnabled":
                    foreach(RibbonGroup group in tab.Groups) {
                        EnableGroup(bar, group);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// A tool is enabled only when its command, the bar and the group are all enabled; for
        /// example an enabled command in an enabled group on a disabled bar ends up disabled. Each
        /// tool in the group must carry a Command in SharedProps.Tag.
        /// </summary>
        static void EnableGroup(CommandBar bar, RibbonGroup group) {
            CommandGroup cmdGrp = group.Tag as CommandGroup;
            foreach(ToolBase tool in group.Tools) {
                tool.SharedProps.Enabled = ((Command)tool.Tag).IsEnabled && bar.IsEnabled && cmdGrp.IsEnabled;
            }
        }

        /// <summary>
        /// A tab bar being shown both unhides its tab and makes it the selected ribbon tab.
        /// </summary>
        void CommandBars_ItemShown(object sender, ElementEventArgs e) {
            CommandBar cmdBar = e.Element as CommandBar;
            RibbonTab tab = FindTab(cmdBar);
            if(tab != null) {
                tab.Visible = true;
                _manager.Ribbon.SelectedTab = tab;
            }
        }

        /// <summary>
        /// Matches a tab by key against CommandBarId. It returns null for non-tab bars and whenever
        /// the ribbon is hidden, so callers then treat the bar as a plain toolbar.
        /// </summary>
        RibbonTab FindTab(CommandBar bar) {
            if(bar.IsTab && _manager.Ribbon.Visible) {
                foreach(RibbonTab tab in _manager.Ribbon.Tabs) {
                    if(tab.Key == bar.CommandBarId) {
                        return tab;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Tab bars toggle their ribbon tab. Other bars toggle the toolbar keyed by their id, and a
        /// bar with no such toolbar is ignored.
        /// </summary>
        void CommandBars_ItemVisibleChanged(object sender, ElementEventArgs e) {
            CommandBar bar = e.Element as CommandBar;

            RibbonTab tab = FindTab(bar);
            if(tab != null) {
                tab.Visible = bar.IsVisible;
            }
            else {
                int index = _manager.Toolbars.IndexOf(bar.CommandBarId);
                if(index == -1) {
                    return;
                }

                UltraToolbar tt = _manager.Toolbars[index];
                if(tt != null) {
                    tt.Visible = bar.IsVisible;
                }
            }
        }

        /// <summary>
        /// Refresh is not supported and throws. Remove takes away only the UltraToolbar keyed by
        /// the bar's id and unhooks the bar's per-command handler added in AddCommandBar.
        /// </summary>
        void CommandBars_Changed(object sender, CollectionEventArgs e) {
            CommandBar bar = e.Element as CommandBar;

            switch(e.Action) {
            case System.ComponentModel.CollectionChangeAction.Refresh:
                throw new NotSupportedException();

            case System.ComponentModel.CollectionChangeAction.Add:
                AddCommandBar(bar);
                break;

            case System.ComponentModel.CollectionChangeAction.Remove:
                UltraToolbar toolbar = _manager.Toolbars[bar.CommandBarId];
                if(toolbar != null) {
                    _manager.Toolbars.Remove(toolbar);
                }

                bar.Commands.Changed -= new CollectionEventHandler(CommandBarCommands_Changed);
                break;
            }
        }

        /// <summary>
        /// Convenience overload that discards the remapped flag and any rewritten name.
        /// </summary>
        ToolsCollection GetNamedTools(string name) {
            bool remapped;
            return GetNamedTools(ref name, out remapped);
        }

        /// <summary>
        /// Resolves a bar id to the tools collection its commands go into. Ids starting with '#'
        /// are pseudo-bars: with the ribbon visible they map to a ribbon area and set remapped;
        /// with it hidden, the name is rewritten to "Standard" or "File" and looked up as a
        /// toolbar. For example "#Start" with a hidden ribbon becomes "File", and the result is
        /// null if no toolbar has that key.
        /// </summary>
        ToolsCollection GetNamedTools(ref string name, out bool remapped) {
            remapped = false;

            switch(name) {
            case "#QuickLaunch":
                if(_manager.Ribbon.Visible) {
                    remapped = true;
                    return _manager.Ribbon.QuickAccessToolbar.Tools;
                }

                name = "Standard";
                break;

            case "#StartFooter":
                if(_manager.Ribbon.Visible) {
                    remapped = true;
                    return _manager.Ribbon.ApplicationMenu.FooterToolbar.Tools;
                }

                name = "File";
                break;

            case "#Start":
                if(_manager.Ribbon.Visible) {
                    remapped = true;
                    return _manager.Ribbon.ApplicationMenu.ToolAreaLeft.Tools;
                }

                name = "File";
                break;

            case "#StartDocuments":
                if(_manager.Ribbon.Visible) {
                    remapped = true;
                    return _manager.Ribbon.ApplicationMenu.ToolAreaRight.Tools;
                }

                name = "File";
                break;

            case "#TabbedTools":
                if(_manager.Ribbon.Visible) {
                    remapped = true;
                    return _manager.Ribbon.TabItemToolbar.Tools;
                }

                name = "Standard";
                break;
            }

            // Ordinary ids and rewritten pseudo-bar names both resolve here by toolbar key.
            int index = _manager.Toolbars.IndexOf(name);

            if(index > -1) {
                return _manager.Toolbars[index].Tools;
            }

            return null;
        }

        /// <summary>
        /// Commands go straight into an existing ribbon area or toolbar. Otherwise a tab bar gets a
        /// new RibbonTab and any other bar a new toolbar. A tab bar leaves namedTools null, so only
        /// its CommandGroup children are placed, through AddGroupToTab. The new toolbar takes
        /// barName, which for a pseudo-bar with a hidden ribbon is the rewritten "Standard" or
        /// "File".
        /// </summary>
        void AddCommandBar(CommandBar bar) {
            bool remapped = false;

            string barName = bar.CommandBarId;

            ToolsCollection namedTools = GetNamedTools(ref barName, out remapped);

            if(!remapped && namedTools == null) {
                if(bar.IsTab) {
                    RibbonTab t = new RibbonTab(bar.CommandBarId, bar.Name);
                    t.Tag = bar;
                    _manager.Ribbon.Tabs.Add(t);
                    t.Visible = bar.IsVisible;

                    foreach(Command command in bar.Commands) {
                        CommandGroup group = command as CommandGroup;
                        if(group != null) {
                            // addOk is false here, so groups tied to document editors, documents
                            // or document types are not inserted into the tab yet.
                            AddGroupToTab(group, t, false);
                        }
                    }

                    // Contextual tab groups are keyed by document type id and created hidden on
                    // first use, with caption "<type name> Tools". A second tab bar for the same
                    // type joins the existing group, and a bar with several types adds its tab to
                    // each group.
                    if(bar.DocumentTypes.Count > 0) {
                        for(int i = 0; i < bar.DocumentTypes.Count; i++) {
                            DocumentType dt = bar.DocumentTypes[i];
                            int index = _manager.Ribbon.ContextualTabGroups.IndexOf(dt.TypeId);
                            ContextualTabGroup g;
                            if(index == -1) {
                                g = _manager.Ribbon.ContextualTabGroups.Add(dt.TypeId);
                                g.Caption = dt.Name + " Tools";
                                g.CaptionAppearance.BackColor = System.Drawing.Color.FromArgb(115, 190, 30);
                                g.Visible = false;
                            }
                            else {
                                g = _manager.Ribbon.ContextualTabGroups[index];
                            }

                            g.Tabs.Add(t);
                        }
                    }
                }
                else {
                    UltraToolbar toolbar = _manager.Toolbars.AddToolbar(barName);
                    toolbar.Text = bar.Name;
                    namedTools = toolbar.Tools;
                    // The main menu bar is pinned to docked row 0 and keeps its own visibility;
                    // other toolbars follow bar.IsVisible.
                    if(bar.IsMainMenu) {
                        toolbar.IsMainMenuBar = true;
                        toolbar.DockedRow = 0;
                    }
                    else {
                        toolbar.Visible = bar.IsVisible;
                    }

                    // A nonzero StartRow overrides the docked row, including the row 0 given to
                    // the main menu.
                    if(bar.StartRow != 0) {
                        toolbar.DockedRow = bar.StartRow;
                    }

                    if(bar.FillRow) {
                        toolbar.Settings.FillEntireRow = DefaultableBoolean.True;
                    }
                }
            }

            if(namedTools != null) {
                foreach(Command command in bar.Commands) {
                    AddCommandToTools(command, namedTools);
                }
            }

            // Hooked for every bar, tabs included, but CommandBarCommands_Changed acts only on
            // non-tab bars.
            bar.Commands.Changed += new CollectionEventHandler(CommandBarCommands_Changed);
        }

        /// <summary>
        /// Resolves the bar's tools collection again on each change, so pseudo-bars follow the
        /// ribbon's current visibility. Remove takes the command's shared tool instance out of that
        /// collection.
        /// </summary>
        void CommandBarCommands_Changed(object sender, CollectionEventArgs e) {
            CommandBar bar = ((CommandCollection)sender).Parent as CommandBar;
            Command cmd = e.Element as Command;
            if(!bar.IsTab) {
                ToolsCollection namedTools = GetNamedTools(bar.CommandBarId);

                switch(e.Action) {
                case System.ComponentModel.CollectionChangeAction.Add:
                    AddCommandToTools(cmd, namedTools);
                    break;

                case System.ComponentModel.CollectionChangeAction.Remove:
                    namedTools.Remove(_manager.Tools[cmd.CommandId]);
                    break;
                }
            }
        }

        /// <summary>
        /// Expects a CommandGalleryItem, since cgi is used without a null check. Items already
        /// present by CommandId are skipped.
        /// </summary>
        void AddCommandToGallery(Command cmd, PopupGalleryTool gallery) {
            CommandGalleryItem cgi = cmd as CommandGalleryItem;
            if(gallery.Items.IndexOf(cmd.CommandId) != -1) {
                return;
            }

            // Finds the first item with a larger SortOrder, so equal orders keep insertion order.
            // With existing orders 10, 20, 20, 30, a new 20 stops at index 3 and lands before the
            // 30.
            int n = 0;
            for(; n < gallery.Items.Count; n++) {
                Command tcmd = gallery.Items[n].Tag as Command;
                if(tcmd.SortOrder > cmd.SortOrder) {
                    break;
                }
            }

            GalleryToolItem item = gallery.Items.Insert(n, cmd.CommandId);
            item.Tag = cmd;
            // An item whose own Image is null takes the command icon: Icon32 first, then Icon24,
            // then Icon.
            if(cgi.Image == null) {
                if(cmd.Icon32 != null) {
                    item.Settings.Appearance.Image = cmd.Icon32.Value;
                }
                else if(cmd.Icon24 != null) {
                    item.Settings.Appearance.Image = cmd.Icon24.Value;
                }
                else if(cmd.Icon != null) {
                    item.Settings.Appearance.Image = cmd.Icon.Value;
                }
            }
            item.Title = cmd.Name;

            // Gallery groups are keyed by the group name and created on first use; the item's id
            // is added to a group only once.
            if(cgi.Group != null) {
                int index = gallery.Groups.IndexOf(cgi.Group);
                GalleryToolItemGroup g;
                if(index == -1) {
                    g = gallery.Groups.Add(cgi.Group);
                    g.Text = cgi.Group;
                }
                else {
                    g = gallery.Groups[index];
                }

                if(g.Items.IndexOf(cmd.CommandId) == -1) {
                    g.Items.Add(cmd.CommandId);
                }
            }
        }

        /// <summary>
        /// Places an instance of the command's shared tool into the given collection; a command
        /// already present there is left alone. Errors from inserting or filling the instance are
        /// shown in a message box instead of being thrown to the caller.
        /// </summary>
        void AddCommandToTools(Command cmd, ToolsCollection tools) {
            if(tools.IndexOf(cmd.CommandId) != -1) {
                return;
            }
            int main = _manager.Tools.IndexOf(cmd.CommandId);

            if(main == -1) {
                // Passes false so that a tool created here is not also placed on the main toolbar.
                AddCommand(cmd, false);
            }

            // Keeps instances ordered by SortOrder in the same stable way as gallery items: the
            // new tool goes before the first one with a strictly larger order. Every existing
            // instance must carry a Command in its Tag.
            int n = 0;
            for(; n < tools.Count; n++) {
                Command tcmd = tools[n].SharedProps.Tag as Command;
                if(tcmd.SortOrder > cmd.SortOrder) {
                    break;
                }
            }

            try {
                ToolBase tool = tools.InsertTool(n, cmd.CommandId);
                // These are instance properties, so the same command can start a group or be large
                // in one place and not in another.
                if(cmd.BeginAGroup) {
                    tool.InstanceProps.IsFirstInGroup = true;
                }
                if(cmd.ShowLarge) {
                    tool.InstanceProps.PreferredSizeOnRibbon = RibbonToolSize.Large;
                }

                // Submenu commands are placed into the popup's own Tools; the recursion follows
                // the menu's nesting depth, and the duplicate check at the top skips children
                // AddCommand already added.
                CommandMenu menu = cmd as CommandMenu;
                if(menu != null) {
                    PopupMenuTool pmt = tool as PopupMenuTool;

                    foreach(Command subCmd in menu.Commands) {
                        AddCommandToTools(subCmd, pmt.Tools);
                    }
                }

            } catch(Exception ex) {
				MessageBoxEx.ShowException(ex);
            }
        }

        /// <summary>
        /// Reuses an existing ribbon group with the command's id, or creates one tagged with the
        /// CommandGroup. A new group is inserted only when allowed; otherwise it stays detached and
        /// gets no tools.
        /// </summary>
        void AddGroupToTab(CommandGroup group, RibbonTab tab, bool addOk) {
            int n = tab.Groups.IndexOf(group.CommandId);
            RibbonGroup rg = null;
            if(n == -1) {
                rg = new RibbonGroup(group.CommandId, group.Name);
                rg.Tag = group;
                rg.LayoutAlignment = RibbonGroupLayoutAlignment.Right;
                // && binds tighter than ||, so addOk alone is enough. Without it, the group must
                // have no document editors, documents or document types.
                if(addOk || group.DocumentEditors.Count == 0 && group.Documents.Count == 0 && group.DocumentTypes.Count == 0 && rg.Visible) {
                    n = 0;
                    // Inserts before the first group with a larger SortOrder, so groups with equal
                    // order keep arrival order.
                    for(; n < tab.Groups.Count; n++) {
                        if(((Command)tab.Groups[n].Tag).SortOrder > group.SortOrder) {
                            break;
                        }
                    }

                    tab.Groups.Insert(n, rg);
                }
            }
            else {
                rg = tab.Groups[n];
            }

            // ParentCollection is null only for a group that was never inserted, so tools are
            // filled only for groups actually on the tab.
            if(rg.ParentCollection != null) {
                foreach(Command command in group.Commands) {
                    AddCommandToTools(command, rg.Tools);
                }
            }

            group.Commands.Changed += new CollectionEventHandler(GroupCommands_Changed);
        }

        /// <summary>
        /// Changes to a group's commands reach the ribbon only while FindGroup can find the group
        /// on some tab; otherwise they are ignored.
        /// </summary>
        void GroupCommands_Changed(object sender, CollectionEventArgs e) {
            CommandGroup group = ((ElementCollection)sender).Parent as CommandGroup;
            Command cmd = e.Element as Command;

            RibbonGroup rg = FindGroup(group);
            if(rg == null) {
                return;
            }

            switch(e.Action) {
            case System.ComponentModel.CollectionChangeAction.Remove:
                rg.Tools.Remove(_manager.Tools[cmd.CommandId]);
                break;

            case System.ComponentModel.CollectionChangeAction.Add:
                AddCommandToTools(cmd, rg.Tools);
                break;
            }
        }

        /// <summary>
        /// Searches every tab and returns the first group whose key matches, so a group id used on
        /// several tabs resolves to the first one.
        /// </summary>
        RibbonGroup FindGroup(CommandGroup group) {
            foreach(RibbonTab tab in _manager.Ribbon.Tabs) {
                foreach(RibbonGroup rg in tab.Groups) {
                    if(rg.Key == group.CommandId) {
                        return rg;
                    }
                }
            }

            return null;
        }

        void Commands_Updated(object sender, EventArgs e) {
            _manager.EndUpdate();
        }

        void Commands_Updating(object sender, EventArgs e) {
            _manager.BeginUpdate();
        }

        /// <summary>
        /// Copies one changed property onto the command's shared tool; commands with no tool are
        /// ignored. The list, selection and text cases expect the tool type created for that
        /// command type in AddCommand.
        /// </summary>
        void Commands_ItemChanged(object sender, PropertyChangeEventArgs e) {
            Command cmd = e.Element as Command;
            int n = _manager.Tools.IndexOf(cmd.CommandId);
            if(n == -1) {
                return;
            }

            ToolBase tool = _manager.Tools[n];
            switch(e.Property) {
            case "Name":
                tool.SharedProps.Caption = cmd.Name;
                break;

            case "ToolTip":
                tool.SharedProps.ToolTipText = cmd.ToolTip;
                break;

            // A new Values list rebuilds every list item.
            case "Values":
                AddListValues(cmd, tool);
                break;

            // The index is set only when the tool's current item differs from the command's value;
            // a null value clears the selection to index -1.
            case "SelectedValue": {
                    CommandList list = cmd as CommandList;
                    ListTool tl = tool as ListTool;
                    if(tl.SelectedItem == null || tl.SelectedItem.Key != list.SelectedValue) {
                        if(list.SelectedValue == null) {
                            tl.SelectedItemIndex = -1;
                        }
                        else {
                            tl.SelectedItemIndex = tl.ListToolItems[list.SelectedValue].Index;
                        }
                    }
                    break;
                }

            case "ShowSelection": {
                    CommandList list = cmd as CommandList;
                    ListTool tl = tool as ListTool;
                    tl.DisplayCheckmark = list.ShowSelection;
                    break;
                }

            // Text goes into a text box tool, or becomes the caption for a label; other command
            // types ignore it.
            case "Text": {
                    CommandTextBox tb = cmd as CommandTextBox;
                    if(tb != null) {
                        TextBoxTool tbt = tool as TextBoxTool;
                        tbt.Text = tb.Text;
                    }
                    else if(cmd is CommandLabel) {
                        tool.SharedProps.Caption = ((CommandLabel)cmd).Text;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Clears the list and adds one item per value, using the value as both key and text. When
        /// a value equals SelectedValue, that item is selected while both the command and the
        /// manager are in update mode.
        /// </summary>
        void AddListValues(Command cmd, ToolBase tool) {
            CommandList list = cmd as CommandList;
            ListTool lt = tool as ListTool;

            lt.ListToolItems.Clear();
            foreach(string val in list.Values) {
                ListToolItem lti = lt.ListToolItems.Add(val, val);
                if(val == list.SelectedValue) {
                    list.BeginUpdate();
                    _manager.BeginUpdate();
                    lt.SelectedItemIndex = lti.Index;
                    _manager.EndUpdate();
                    list.EndUpdate();
                }
            }

            lt.DisplayCheckmark = list.ShowSelection;
        }

        /// <summary>
        /// Looks for the tool first in cmd.Tag, then in the manager by CommandId. Options sync
        /// their checked state, controls take focus, and text boxes select all text when selected
        /// with nothing highlighted, or drop the highlight when deselected. Other command types do
        /// nothing.
        /// </summary>
        void Commands_ItemSelectedChanged(object sender, ElementEventArgs e) {
            Command cmd = e.Element as Command;
            CommandOption option = e.Element as CommandOption;
            CommandControl control = e.Element as CommandControl;
            CommandTextBox text = e.Element as CommandTextBox;

            ToolBase tool = cmd.Tag as ToolBase;
            if(tool == null) {
                tool = _manager.Tools[cmd.CommandId];
            }

            if(option != null) {
                StateButtonTool btn = tool as StateButtonTool;
                if(btn.Checked != cmd.IsSelected) {
                    btn.Checked = cmd.IsSelected;
                }
            }
            else if(control != null) {
                if(control.Control != null) {
                    control.Control.Select();
                }
            }
            else if(text != null) {
                TextBoxTool tbt = tool as TextBoxTool;
                if(cmd.IsSelected) {
                    if(tbt.SelectionLength == 0) {
                        tbt.SelectionStart = 0;
                        tbt.SelectionLength = tbt.Text.Length;
                    }
                }
                else {
                    if(tbt.SelectionLength > 0) {
                        tbt.SelectionLength = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sets only the shared tool's own Enabled; the bar and group conditions in EnableGroup are
        /// not applied here.
        /// </summary>
        void Commands_ItemEnabledChanged(object sender, ElementEventArgs e) {
            Command cmd = e.Element as Command;

            int n = _manager.Tools.IndexOf(cmd.CommandId);
            if(n == -1) {
                return;
            }

            ToolBase tool = _manager.Tools[n];
            if(tool != null) {
                tool.SharedProps.Enabled = cmd.IsEnabled;
            }
        }

        /// <summary>
        /// Groups are shown and hidden by removing and re-adding their RibbonGroup rather than
        /// toggling visibility. Making a group visible adds it, with addOk true, to every tab bar
        /// in DomApplication.CommandBars that contains it, which also bypasses the document checks.
        /// </summary>
        void Commands_ItemVisibleChanged(object sender, ElementEventArgs e) {
            Command cmd = e.Element as Command;

            CommandGroup group;
            if((group = e.Element as CommandGroup) != null) {
                RibbonGroup rg = FindGroup(group);
                if(rg != null) {
                    if(!group.IsVisible) {
                        rg.Tab.Groups.Remove(rg);
                    }
                }
                else {
                    if(group.IsVisible) {
                        foreach(CommandBar bar in DomApplication.CommandBars) {
                            if(bar.IsTab && bar.Commands.Contains(group)) {
                                AddGroupToTab(group, _manager.Ribbon.Tabs[bar.CommandBarId], true);
                            }
                        }
                    }
                }
            }
            else {
                // Ordinary commands just toggle their shared tool's visibility.
                int n = _manager.Tools.IndexOf(cmd.CommandId);
                if(n == -1) {
                    return;
                }

                ToolBase tool = _manager.Tools[n];
                if(tool != null) {
                    tool.SharedProps.Visible = cmd.IsVisible;
                }
            }
        }

        /// <summary>
        /// Refresh throws. Add builds the shared tool. Removing a gallery item drops it from every
        /// popup gallery holding it; removing any other command drops its shared tool from the
        /// manager.
        /// </summary>
        void Commands_Changed(Object sender, CollectionEventArgs e) {
            Command cmd = e.Element as Command;

            switch(e.Action) {
            case System.ComponentModel.CollectionChangeAction.Refresh:
                throw new NotSupportedException();

            case System.ComponentModel.CollectionChangeAction.Add:
                AddCommand(cmd, true);
                break;

            case System.ComponentModel.CollectionChangeAction.Remove:
                if(cmd is CommandGalleryItem) {
                    foreach(ToolBase t in _manager.Tools) {
                        PopupGalleryTool gallery = t as PopupGalleryTool;
                        if(gallery != null) {
                            int index = gallery.Items.IndexOf(cmd.CommandId);
                            if(index != -1) {
                                gallery.Items.RemoveAt(index);
                            }
                        }
                    }

                    return;
                }

                int m = _manager.Tools.IndexOf(cmd.CommandId);
                if(m != -1) {
                    _manager.Tools.RemoveAt(m);
                }
                break;
            }
        }

        /// <summary>
        /// Groups and gallery items return null because they are not tools. An existing tool is
        /// re-tagged with this command and returned, so each id keeps a single shared tool. A
        /// command matching several types gets the tool of the first branch below: menu, list,
        /// option, control, label, text box, gallery, then button.
        /// </summary>
        ToolBase AddCommand(Command cmd, bool autoAddToMainToolbar) {
            if(cmd is CommandGroup || cmd is CommandGalleryItem) {
                return null;
            }

            int n = _manager.Tools.IndexOf(cmd.CommandId);
            if(n != -1) {
                ToolBase tb = _manager.Tools[n];
                tb.SharedProps.Tag = cmd;
                return tb;
            }

            ToolBase tool;
            PopupMenuTool pmt = null;
            PopupGalleryTool gallery = null;
            CommandMenu menu = cmd as CommandMenu;
            CommandList list = cmd as CommandList;
            CommandOption opt = cmd as CommandOption;
            CommandControl ctl = cmd as CommandControl;
            CommandLabel lab = cmd as CommandLabel;
            CommandTextBox txt = cmd as CommandTextBox;
            CommandGallery galCmd = cmd as CommandGallery;
            if(menu != null) {
                pmt = new PopupMenuTool(cmd.CommandId);
                // A clickable menu gets a segmented arrow, splitting the button part from the
                // dropdown part.
                if(menu.CanClick) {
                    pmt.DropDownArrowStyle = DropDownArrowStyle.Segmented;
                }

                // Hooks submenu changes and lets the menu be attached as a context menu to a
                // control.
                menu.Commands.Changed += new CollectionEventHandler(MenuCommands_Changed);
                menu.AttachingContextMenu += new ZaltaVex.AppDom.v3.ControlEventHandler(cmdMenu_AttachingContextMenu);
                tool = pmt;
            }
            else if(list != null) {
                ListTool lt = new ListTool(cmd.CommandId);
                AddListValues(cmd, lt);
                tool = lt;
            }
            else if(opt != null) {
                StateButtonTool sbt = new StateButtonTool(cmd.CommandId);
                // An option without an icon displays a checkmark in menus instead of an image.
                if(cmd.Icon == null || cmd.Icon.Value == null) {
                    sbt.MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayCheckmark;
                }
                sbt.Checked = cmd.IsSelected;
                tool = sbt;
            }
            else if(ctl != null) {
                ControlContainerTool cct = new ControlContainerTool(cmd.CommandId);
                cct.Control = ctl.Control;
                // Spring controls can be resized to fill the remaining width.
                if(ctl.Spring) {
                    cct.CanSetWidth = true;
                    cct.SharedProps.Spring = true;
                }
                tool = cct;
            }
            else if(lab != null) {
                LabelTool lt = new LabelTool(cmd.CommandId);
                lt.SharedProps.Caption = lab.Text;
                // A label width of 0 keeps the tool's default width.
                if(lab.Width != 0) {
                    lt.SharedProps.Width = lab.Width;
                }
                tool = lt;
            }
            else if(txt != null) {
                TextBoxTool tb = new TextBoxTool(cmd.CommandId);
                tb.Text = txt.Text;
                // A springing text box stretches; otherwise it uses the command's fixed width.
                if(txt.Spring) {
                    tb.SharedProps.Spring = true;
                }
                else {
                    tb.SharedProps.Width = txt.Width;
                }
                // Keeps the command's Text updated as the user types.
                tb.ToolValueChanged += new ToolEventHandler(text_ToolValueChanged);

                tool = tb;
            }
            else if(galCmd != null) {
                gallery = new PopupGalleryTool(cmd.CommandId);
                gallery.ShowPreviewInRibbon = galCmd.ShowPreview;
                // Items show hover and selection states only when the gallery allows selecting.
                gallery.ItemStyle = galCmd.CanSelect ? ItemStyle.NativeStatesAndHovering : ItemStyle.None;
                gallery.UseLargeImagesInItems = cmd.ShowLarge;
                gallery.AllowResizeDropDown = true;
                gallery.ItemSizeInPreview = galCmd.PreviewItemSize;
                gallery.ItemSizeInDropDown = galCmd.ItemSize;
                gallery.ItemSettings.Appearance.BackColor = Color.White;
                gallery.ItemPadding.Left = 3;
                gallery.ItemPadding.Right = 3;
                gallery.ItemPadding.Bottom = 0;
                gallery.ItemPadding.Top = 0;
                gallery.SharedProps.AppearancesLarge.AppearanceOnRibbonGroup.Image = galCmd.LargestIcon;
                if(galCmd.Icon != null) {
                    gallery.SharedProps.AppearancesSmall.AppearanceOnRibbonGroup.Image = galCmd.Icon.ToImage();
                    gallery.SharedProps.AppearancesSmall.Appearance.Image = galCmd.Icon.ToImage();
                    gallery.SharedProps.AppearancesSmall.AppearanceOnMenu.Image = galCmd.Icon.ToImage();
                    gallery.SharedProps.AppearancesSmall.AppearanceOnToolbar.Image = galCmd.Icon.ToImage();
                }
                // Maps ContentAlignment onto item text placement. Top and bottom rows place text
                // centered above or below, with the horizontal part becoming HAlign; for example
                // BottomLeft gives BottomCenter placement with left alignment. Middle cases set
                // only the placement.
                switch(galCmd.TextAlign) {
					case System.Drawing.ContentAlignment.BottomCenter:
						gallery.ItemSettings.TextPlacement = TextPlacement.BottomCenter;
						gallery.ItemSettings.Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
						break;

					case System.Drawing.ContentAlignment.BottomLeft:
						gallery.ItemSettings.TextPlacement = TextPlacement.BottomCenter;
						gallery.ItemSettings.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
						break;

					case System.Drawing.ContentAlignment.BottomRight:
						gallery.ItemSettings.TextPlacement = TextPlacement.BottomCenter;
						gallery.ItemSettings.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
						break;

					case System.Drawing.ContentAlignment.TopCenter:
						gallery.ItemSettings.TextPlacement = TextPlacement.TopCenter;
						gallery.ItemSettings.Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
						break;

					case System.Drawing.ContentAlignment.TopLeft:
						gallery.ItemSettings.TextPlacement = TextPlacement.TopCenter;
						gallery.ItemSettings.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;
						break;

					case System.Drawing.ContentAlignment.TopRight:
						gallery.ItemSettings.TextPlacement = TextPlacement.TopCenter;
						gallery.ItemSettings.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
						break;

					case System.Drawing.ContentAlignment.MiddleLeft:
						gallery.ItemSettings.TextPlacement = TextPlacement.MiddleLeft;
						break;

					case System.Drawing.ContentAlignment.MiddleRight:
						gallery.ItemSettings.TextPlacement = TextPlacement.MiddleRight;
						break;

					case System.Drawing.ContentAlignment.MiddleCenter:
						gallery.ItemSettings.TextPlacement = TextPlacement.MiddleCenter;
						break;
                }
                if(!galCmd.ShowTextInList) {
                    gallery.ShowItemText = ShowGalleryItemText.NeverButBlank;
                }
                else {
                    if(galCmd.ShowTextInPreview) {
                        gallery.ShowItemText = ShowGalleryItemText.Preview;
                    }
                    else {
                        gallery.ShowItemText = ShowGalleryItemText.Popup;
                    }
                }
                gallery.ShowItemText = ShowGalleryItemText.Preview;
              
                tool = gallery;

                // Gallery items are added before the change handlers are hooked; context commands
                // share MenuCommands_Changed, which handles gallery parents.
                foreach(Command galCmdItem in galCmd.Commands) {
                    AddCommandToGallery(galCmdItem, gallery);
                }

                galCmd.Commands.Changed += new CollectionEventHandler(GalleryCommands_Changed);
                galCmd.ContextCommands.Changed += new CollectionEventHandler(MenuCommands_Changed);
                gallery.GalleryToolItemClick += new GalleryToolItemEventHandler(GalleryToolItemClick);
            }
            else {
				// This reserved id becomes an MDI window list hidden from the customizer.
				if (cmd.CommandId == "[[WindowList]]") {
					MdiWindowListTool mdi = new MdiWindowListTool(cmd.CommandId);
					mdi.SharedProps.ShowInCustomizer = false;
					tool = mdi;
				}
				else {
					tool = new ButtonTool(cmd.CommandId);
					if (cmd.ShowLarge) {
						tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
					}
				}
            }

            // Properties common to every tool type. SortOrder drives both merge order and
            // priority.
            tool.SharedProps.Category = cmd.CommandCategory;
            tool.SharedProps.Caption = cmd.Name;
            tool.SharedProps.Shortcut = cmd.KeyboardShortcut;
            tool.SharedProps.MergeOrder = cmd.SortOrder;
            tool.SharedProps.Priority = cmd.SortOrder;
            tool.SharedProps.Enabled = cmd.IsEnabled;
            tool.SharedProps.Visible = cmd.IsVisible;
            tool.SharedProps.Tag = cmd;

			tool.SharedProps.Spring = cmd.Spring;

            if(cmd.Icon != null) {
                tool.SharedProps.AppearancesSmall.Appearance.Image = cmd.Icon.Value;
            }

            // The large image comes from LargestIcon and is set even when it is null.
            tool.SharedProps.AppearancesLarge.Appearance.Image = cmd.LargestIcon;

            // Children are filled only after the tool is in the manager, using AddCommandToTools,
            // which first finds or creates each child's shared tool.
            _manager.Tools.Add(tool);

            if(pmt != null) {
                foreach(Command subCmd in menu.Commands) {
                    AddCommandToTools(subCmd, pmt.Tools);
                }
            }
            else if(gallery != null) {
                foreach(Command contextCmd in galCmd.ContextCommands) {
                    AddCommandToTools(contextCmd, gallery.Tools);
                }
            }

            // Only when there are no command bars does each new top-level command go onto the
            // first toolbar, which is made visible; the manager must already have at least one
            // toolbar.
            if(_commandBars == null && autoAddToMainToolbar) {
                UltraToolbar mainToolbar = _manager.Toolbars[0];
                mainToolbar.Visible = true;
                AddCommandToTools(cmd, mainToolbar.Tools);
            }

            return tool;
        }

        /// <summary>
        /// Add creates the gallery's tool on demand if it is not there yet. Remove drops the item,
        /// removes it from its named group, and deletes the group once it is empty; exceptions from
        /// the group removal are swallowed.
        /// </summary>
        void GalleryCommands_Changed(object sender, CollectionEventArgs e) {
            CommandGalleryItem cmd = e.Element as CommandGalleryItem;
            CommandGallery g = ((CommandCollection)sender).Parent as CommandGallery;
            PopupGalleryTool tool = _manager.Tools[g.CommandId] as PopupGalleryTool;

            switch(e.Action) {
            case System.ComponentModel.CollectionChangeAction.Refresh:
                throw new NotSupportedException();

            case System.ComponentModel.CollectionChangeAction.Add:
                if(tool == null) {
                    tool = AddCommand(g, false) as PopupGalleryTool;
                }
                AddCommandToGallery(cmd, tool);
                break;

            case System.ComponentModel.CollectionChangeAction.Remove:
                if(tool != null) {
                    int n = tool.Items.IndexOf(cmd.CommandId);
                    if(n != -1) {
                        tool.Items.RemoveAt(n);

                        if(cmd.Group != null) {
                            n = tool.Groups.IndexOf(cmd.Group);
                            if(n != -1) {
                                GalleryToolItemGroup gtig = tool.Groups[n];
                                int x = gtig.Items.IndexOf(cmd.CommandId);
                                if(x != -1) {
                                    try {
                                        gtig.Items.Remove(cmd.CommandId);
                                    } catch(Exception) {
                                        // ignore
                                    }
                                }

                                if(gtig.Items.Count == 0) {
                                    tool.Groups.Remove(gtig);
                                }
                            }
                        }
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Copies the text box tool's text back into the command on every value change.
        /// </summary>
        void text_ToolValueChanged(object sender, ToolEventArgs e) {
            CommandTextBox cmd = e.Tool.SharedProps.Tag as CommandTextBox;
            if(cmd != null) {
                cmd.Text = ((TextBoxTool)e.Tool).Text;
            }
        }

        /// <summary>
        /// Makes the command's popup menu tool the Infragistics context menu of the control being
        /// attached.
        /// </summary>
        void cmdMenu_AttachingContextMenu(object sender, ZaltaVex.AppDom.v3.ControlEventArgs e) {
            Command cmd = e.Element as Command;
            _manager.SetContextMenuUltra(e.Control, cmd.CommandId);
        }


        /// <summary>
        /// Serves both menu Commands and gallery ContextCommands. The parent's type decides whether
        /// the popup menu's or the gallery's Tools collection is changed.
        /// </summary>
        void MenuCommands_Changed(object sender, CollectionEventArgs e) {
            CommandMenu m = ((CommandCollection)sender).Parent as CommandMenu;

            Command cmd = e.Element as Command;

            ToolsCollection tools;

            if(m == null) {
                CommandGallery g = ((CommandCollection)sender).Parent as CommandGallery;
                PopupGalleryTool gt = _manager.Tools[g.CommandId] as PopupGalleryTool;
                tools = gt.Tools;
            }
            else {
                PopupMenuTool x = _manager.Tools[m.CommandId] as PopupMenuTool;
                tools = x.Tools;
            }

            switch(e.Action) {
            case System.ComponentModel.CollectionChangeAction.Remove:
                tools.Remove(_manager.Tools[cmd.CommandId]);
                break;

            case System.ComponentModel.CollectionChangeAction.Add:
                AddCommandToTools(cmd, tools);
                break;
            }
        }

        /// <summary>
        /// Closes any tip, resolves the item's command from its tag or by key, caches it, and runs
        /// its click with the current target.
        /// </summary>
        void GalleryToolItemClick(Object sender, GalleryToolItemEventArgs e) {
            _tips.CloseTip();
            Command cmd = e.Item.Tag as Command;
            if(cmd == null) {
                cmd = DomApplication.Commands[e.Item.Key];
                e.Item.Tag = cmd;
            }
            if(cmd != null) {
                cmd.OnClick(new TargetElementEventArgs(cmd, _targetElement ?? Document.Active));
            }
        }

        /// <summary>
        /// List selections and option checks are copied into the command before OnClick, so click
        /// handlers see the new value.
        /// </summary>
        void _manager_ToolClick(object sender, ToolClickEventArgs e) {
            _tips.CloseTip();
            Command cmd = e.Tool.SharedProps.Tag as Command;
            if(cmd == null) {
                cmd = DomApplication.Commands[e.Tool.Key];
                e.Tool.SharedProps.Tag = cmd;
            }
            if(cmd != null) {
                // e.ListToolItem is used only for list commands, where the click came from a list
                // item.
                if(cmd is CommandList) {
                    ((CommandList)cmd).SelectedValue = e.ListToolItem.Key;
                }
                else if(cmd is CommandOption) {
                    ((CommandOption)cmd).IsSelected = ((StateButtonTool)e.Tool).Checked;
                }
                cmd.OnClick(new TargetElementEventArgs(cmd, _targetElement ?? Document.Active));
            }
        }

        /// <summary>
        /// Menus get InvokeBeforeShow with the source control before opening. For galleries
        /// narrower than 300 pixels, the column count is 300 divided by the item width using
        /// integer division: 64-pixel items give 4. Wider galleries remove the column limits and
        /// use floor(width / item width): 450 / 64 gives 7.
        /// </summary>
        void _manager_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e) {
            _tips.CloseTip();
            Command cmd = e.Tool.SharedProps.Tag as Command;
            if(cmd == null) {
                cmd = DomApplication.Commands[e.Tool.Key];
                e.Tool.SharedProps.Tag = cmd;
            }
            if(cmd != null) {
                CommandMenu m = cmd as CommandMenu;
                if(m != null) {
                    m.InvokeBeforeShow(e.SourceControl);
                }

                CommandGallery g = cmd as CommandGallery;
                if(g != null) {
                    PopupGalleryTool pgt = e.Tool as PopupGalleryTool;
                    if(pgt.WidthResolved < 300) { 
                        pgt.MinDropDownColumns = 300 / pgt.ItemSizeInDropDown.Width;
                        pgt.PreferredDropDownColumns = pgt.MinDropDownColumns;
                    }
                    else {
                        pgt.MaxDropDownColumns = int.MaxValue;
                        pgt.ResetMinDropDownColumns();
                        pgt.PreferredDropDownColumns = (int)Math.Floor((double)pgt.WidthResolved / (double)pgt.ItemSizeInDropDown.Width);
                    }
                }
            }
        }

        /// <summary>
        /// Enter in a text box tool raises the command's text-committed event with the current
        /// target.
        /// </summary>
        void _manager_ToolKeyDown(object sender, ToolKeyEventArgs e) {
            switch(e.KeyCode) {
            case Keys.Enter:
                CommandTextBox txt = e.Tool.SharedProps.Tag as CommandTextBox;
                if(txt != null) {
                    txt.OnTextCommitted(new TargetElementEventArgs(txt, _targetElement ?? Document.Active));
                }
                break;
            }
        }
        
        /// <summary>
        /// Closes the tip once any dropdown closes.
        /// </summary>
        void _manager_AfterToolCloseup(object sender, ToolDropdownEventArgs e) {
            _tips.CloseTip();
        }


        /// <summary>
        /// Tools and toolbars without a tag are looked up by key in DomApplication. A match is
        /// stored as the tag and a miss is removed. The index steps back after a removal so the
        /// item that moved into its slot is not skipped. Tagged items are kept as they are.
        /// </summary>
        public void RemoveOrphanedTools() {
            for(int i = 0; i < _manager.Tools.Count; i++) {
                ToolBase tool = _manager.Tools[i];
                if(tool.SharedProps.Tag == null) {
                    Command cmd = DomApplication.Commands[tool.Key];
                    if(cmd == null) {
                        _manager.Tools.RemoveAt(i);
                        i--;
                    }
                    else {
                        tool.SharedProps.Tag = cmd;
                    }
                }
            }

            for(int i = 0; i < _manager.Toolbars.Count; i++) {
                UltraToolbar tb = _manager.Toolbars[i];
                if(tb.Tag == null) {
                    CommandBar bar = DomApplication.CommandBars[tb.Key];
                    if(bar == null) {
                        _manager.Toolbars.RemoveAt(i);
                        i--;
                    }
                    else {
                        tb.Tag = bar;
                    }
                }
            }
        }

        /// <summary>
        /// Element whose tip is pending or shown; set on mouse enter and cleared when that element
        /// is left.
        /// </summary>
        UIElement _element;

        /// <summary>
        /// Time the tracked element was left, used for the ReshowDelay window.
        /// </summary>
        System.DateTime _elementLeft;

        /// <summary>
        /// Stops any pending tip. The tracked element is forgotten only if it is the one being
        /// left. Leaving the dock area or the application menu also closes a visible tip.
        /// </summary>
        void manager_MouseLeaveElement(object sender, UIElementEventArgs e) {
            if(_tipTimer != null) {
                _tipTimer.Stop();
            }

            if(e.Element == _element) {
                _element = null;
                _elementLeft = DateTime.Now;
            }

            if(e.Element is UltraToolbarsDockAreaUIElement || e.Element is ApplicationMenuControlUIElement) {
                _tips.CloseTip();
            }
        }


        /// <summary>
        /// Creates the timer on first use. Moving within the same element does nothing, and moving
        /// to another element within ReshowDelay of leaving a shown tip shows the new tip at once.
        /// Otherwise a new delay starts: 500 ms for popup gallery items, InitialDelay for
        /// everything else.
        /// </summary>
        void manager_MouseEnterElement(object sender, UIElementEventArgs e) {
            if(_tipTimer == null) {
                _tipTimer = new Timer();
                _tipTimer.Interval = _tips.InitialDelay;
                _tipTimer.Tick += new EventHandler(_tipTimer_Tick);
            }

            UIElement tmp = e.Element;
            // Climbs out of a tool's image and text sub-elements, so moving between icon and
            // caption counts as the same element.
            while(tmp.Parent != null && (tmp is ImageAndTextDependentTextUIElement || tmp is ImageAndTextDependentImageUIElement)) {
                tmp = tmp.Parent;
            }

            if(tmp == _element) {
                return;
            }

            if(_tipShown) {
                // For example, leaving a tipped tool and entering another 200 ms later, under the
                // 300 ms ReshowDelay, calls the tick handler directly with no wait.
                if((DateTime.Now - _elementLeft).TotalMilliseconds < _tips.ReshowDelay) {
                    _element = tmp;
                    _tipTimer_Tick(_tipTimer, EventArgs.Empty);
                    return;
                }
            }

            UIElement parent = e.Element;
            // Finds an enclosing gallery item if there is one; only popup gallery items get their
            // own handling, and preview items fall through to the default.
            while(!(parent is GalleryPreviewItemUIElement) && !(parent is PopupGalleryItemUIElement) && parent.Parent != null) {
                parent = parent.Parent;
            }

            if(parent is PopupGalleryItemUIElement) {
                if(parent == _element) {
                    return;
                }

                _element = parent;
                _tipTimer.Interval = 500;
            }
            else {
                _tipTimer.Interval = _tips.InitialDelay;
                _element = tmp;
            }

            // Any open tip closes, and _tipShown resets so the tick shows the next tip as a fresh
            // one.
            _tips.CloseTip();
            _tipTimer.Start();
            _tipShown = false;
        }

        /// <summary>
        /// Single-shot in use: started by mouse enter, stopped on each tick and on mouse leave.
        /// </summary>
        Timer _tipTimer;
        /// <summary>
        /// True after a tip has been shown until the next delayed start; it enables the instant
        /// reshow and is passed on to ShowTip.
        /// </summary>
        bool _tipShown = false;

        /// <summary>
        /// Without a tool-specific location, the tip is placed relative to the tracked element,
        /// just below its clip rectangle.
        /// </summary>
        void _tipTimer_Tick(object sender, EventArgs e) {
            _tipTimer.Stop();
            _tips.CloseTip();
            if(_element != null) {
                Point menuLoc = Point.Empty;
                Point offset = Point.Empty;
                offset.X += _element.ClipRect.X;
                offset.Y += _element.ClipRect.Y + _element.ClipRect.Height;

                ToolBase tb = null;
                Command cmd = null;
                Shortcut sc = Shortcut.None;
                bool ribbonGroup = false;
                bool isDisabled = false;
                UIElement element = _element;
				// Hooks F1 handling once on each form other than the main form that a tipped
				// element lives on, so F1 over those forms reaches ShowHelpForCurrentTip.
				Control hostControl = element.Control;
				if(hostControl != null) {
					Form f = hostControl.FindForm();
					if(f != null && f != MainForm.TheForm && !_attachedForms.Contains(f)) {
						f.HelpRequested += new System.Windows.Forms.HelpEventHandler(frm_HelpRequested);
						f.KeyDown += new KeyEventHandler(frm_KeyDown);
						_attachedForms.Add(f);
					}
				}
				// Walks up from the element to find the tool through reflection. A public Tool
				// property is read directly; otherwise a non-public MenuItem property and its
				// non-public Tool are tried, and that route marks the tip as a ribbon group menu
				// item.
				while(element != null) {
					PropertyInfo toolProp = element.GetType().GetProperty("Tool", BindingFlags.Instance | BindingFlags.Public);
					if(toolProp != null) {
						tb = toolProp.GetValue(element, null) as ToolBase;
					}
					else {
						toolProp = element.GetType().GetProperty("MenuItem", BindingFlags.Instance | BindingFlags.NonPublic);
						if(toolProp != null) {
							object mi = toolProp.GetValue(element, null);
							if(mi != null) {
								toolProp = mi.GetType().GetProperty("Tool", BindingFlags.Instance | BindingFlags.NonPublic);
								if(toolProp != null) {
									tb = toolProp.GetValue(mi, null) as ToolBase;
									ribbonGroup = true;
								}
							}
						}
					}

					// No tip is shown over a popup menu that is already open.
					if(tb != null) {
						PopupMenuTool pmt = tb as PopupMenuTool;
						if(pmt != null) {
							if(tb.OwnerIsRibbonGroup) {
								ribbonGroup = true;
							}

							if(pmt.IsOpen) {
								return;
							}
						}

						cmd = tb.SharedProps.Tag as Command;
						// Ribbon group menu items not owned by a ribbon group get the tip 8 pixels
						// to the right of the tool. Tools owned by a ribbon group get it 4 pixels
						// below the tab area, found by climbing to RibbonTabAreaUIElement. All
						// other tools get it 8 pixels below the tool.
						if(ribbonGroup && !tb.OwnerIsRibbonGroup) {
							menuLoc = new Point(tb.Bounds.Right + 8, tb.Bounds.Y);
						}
						else if(tb.OwnerIsRibbonGroup) {
							UIElement uiPopup = tb.OwningRibbonGroup.Tab.UIElement;
							while(!(uiPopup is RibbonTabAreaUIElement) && uiPopup.Parent != null) {
								uiPopup = uiPopup.Parent;
							}

							menuLoc = new Point(tb.Bounds.X, _element.Control.PointToScreen(uiPopup.ClipRect.Location).Y + uiPopup.ClipRect.Height + 4);
						}
						else {
							menuLoc = new Point(tb.Bounds.X, tb.Bounds.Bottom + 8);
						}
						break;
					}
					else {
						// Gallery items expose a public Item of type GalleryToolItem. The owning
						// gallery is read through its non-public GalleryTool property to learn
						// whether it is disabled, and the tip is placed 5 pixels below the item.
						toolProp = element.GetType().GetProperty("Item", BindingFlags.Instance | BindingFlags.Public);
						if(toolProp != null && toolProp.PropertyType == typeof(GalleryToolItem)) {
							GalleryToolItem gti = toolProp.GetValue(element, null) as GalleryToolItem;
							cmd = gti.Tag as Command;
							PopupGalleryTool tool = (PopupGalleryTool)element.GetType().InvokeMember("GalleryTool", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Instance, null, element, null);
							if(!tool.EnabledResolved) {
								isDisabled = true;
							}
							while(!(element is GalleryPreviewItemUIElement) && !(element is PopupGalleryItemUIElement) && element.Parent != null) {
								element = element.Parent;
							}

							menuLoc = _element.Control.PointToScreen(new Point(element.ClipRect.X, element.ClipRect.Bottom + 5));
							// Preview items inside the ribbon move the tip down to 4 pixels below
							// the whole ribbon area.
							if(element is GalleryPreviewItemUIElement) {
								UIElement item = element.Parent;
								while(item.Parent != null && !(item is RibbonAreaUIElement)) item = item.Parent;
								if(item != null) {
									Point loc = item.Control.PointToScreen(new Point(item.ClipRect.X, item.ClipRect.Bottom + 4));
									menuLoc.Y = loc.Y;
								}
							}
							break;
						}
					}

					element = element.Parent;
				}

                // No tip is shown when the walk found no command.
                if(cmd != null) {
                    if(tb != null && !tb.EnabledResolved) {
                        isDisabled = true;
                    }

                    string name = null;
                    string descr = null;
                    string disabled = null;
                    string footer = null;

                    Image icon = cmd.ToolTipImage;
                    CommandGalleryItem cgi = cmd as CommandGalleryItem;
                    // Gallery items use their name as the title and ToolTip, or else Description,
                    // as the body. Commands without a ToolTip get no tip at all in ribbon groups
                    // or when shown large; elsewhere their name becomes the body with no title.
                    // Otherwise the name is the title and ToolTip the body.
                    if(cgi != null) {
                        if(cgi.ToolTip != null) {
                            descr = cgi.ToolTip;
                        }
                        else {
                            descr = cgi.Description;
                        }

                        name = cgi.Name;
                    }
                    else if(cmd.ToolTip == null) {
                        if(ribbonGroup || cmd.ShowLarge) {
                            return;
                        }

                        descr = cmd.Name;
                    }
                    else {
                        name = cmd.Name;
                        descr = cmd.ToolTip;
                    }

                    // A disabled tool's explanation comes from the nearest DisableHelp found by
                    // walking up parent commands, directly or through their owning command
                    // collection.
                    if(isDisabled) {
                        Command x = cmd;
                        while (x != null && x.DisableHelp == null) {
                            object parent = x.Parent;
                            if (parent is Command) {
                                x = parent as Command;
                            }
                            else if (parent is CommandCollection) {
                                x = ((CommandCollection)parent).Parent as Command;
                            }
                            else {
                                x = null;
                            }
                        }
                        if(x != null && x.DisableHelp != null) {
                            disabled = x.DisableHelp;
                        }
                    }

                    if(cmd.ResolvedF1HelpTopic != null ) {
                        footer += "Press F1 for more help.";
                        _f1HelpCommand = cmd;
                    }
                    else {
                        _f1HelpCommand = null;
                    }

                    // Shortcut text lists modifiers as Alt, Ctrl, Shift in that order from the
                    // Keys flag bits, and takes the key from the low byte. Ins, Del and F1–F12 use
                    // their enum names; other keys use the low byte as a character. For example
                    // Ctrl+S sets the Control bit, and the low byte 0x53 is 'S', giving "
                    // (Ctrl+S)".
                    sc = cmd.KeyboardShortcut;
                    if(sc != Shortcut.None) {
                        string altKey = (((int)sc & (int)Keys.Alt) != 0) ? "Alt+" : "";
                        string ctrlKey = (((int)sc & (int)Keys.Control) != 0) ? "Ctrl+" : "";
                        string shiftKey = (((int)sc & (int)Keys.Shift) != 0) ? "Shift+" : "";
                        string keyStr = null;
                        Shortcut ss = (Shortcut)((int)sc & 0xFF);
                        switch(ss) {
                        case Shortcut.Ins:
                        case Shortcut.Del: 
                        case Shortcut.F1:
                        case Shortcut.F2:
                        case Shortcut.F3:
                        case Shortcut.F4:
                        case Shortcut.F5:
                        case Shortcut.F6:
                        case Shortcut.F7:
                        case Shortcut.F8:
                        case Shortcut.F9:
                        case Shortcut.F10:
                        case Shortcut.F11:
                        case Shortcut.F12:
                            keyStr = (ss).ToString();
                            break;

                        default:
                            keyStr = new string((char)((int)sc & 0xFF), 1);
                            break;
                        }

                        descr = descr + " (" + altKey + ctrlKey + shiftKey + keyStr + ")";
                    }

                    // Mnemonic ampersands and a trailing "..." are stripped from body and title,
                    // so "&Save As..." becomes "Save As".
                    descr = descr.Replace("&", "");
					if (descr.EndsWith("...")) {
						descr = descr.Substring(0, descr.Length - 3);
					}

					if (name != null) {
						name = name.Replace("&", "");
						if (name.EndsWith("...")) {
                            name = name.Substring(0, name.Length - 3);
						}
					}

                    // footer is set only when there is an F1 topic, so the help footer icon
                    // appears exactly when F1 help is available.
                    _tips.StandardFooterIcon = (footer != null) ? PowerTipIcon.Help : PowerTipIcon.None;
                    // Tips are 210 pixels wide without an image and 318 with one.
                    if(icon == null) {
                        _tips.FixedWidth = 210;
                    }
                    else {
                        _tips.FixedWidth = 318;
                    }

                    // A computed location is in screen coordinates; otherwise the tip is placed
                    // relative to the element's control at the offset.
                    if(menuLoc != Point.Empty) {
                        _tips.ShowTip(null, PowerTipAlignment.ScreenTopLeft, descr, name, footer, disabled, icon, menuLoc, _tipShown);
                    }
                    else {
                        _tips.ShowTip(_element.Control, PowerTipAlignment.DependentRightTop, descr, name, footer, disabled, icon, offset, _tipShown);
                    }

                    _tipShown = true;
                }
            }
        }

        /// <summary>
        /// F1 pressed on a hooked form opens help for the last tipped command.
        /// </summary>
        void frm_KeyDown(object sender, KeyEventArgs e) {
            switch(e.KeyData) {
            case Keys.F1:
                ShowHelpForCurrentTip();
                break;
            }
        }

        /// <summary>
        /// Runs only if nothing else handled the request, and marks it handled only when help was
        /// actually shown.
        /// </summary>
        void frm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent) {
            if(!hlpevent.Handled) {
                hlpevent.Handled = ShowHelpForCurrentTip();
            }
        }

        /// <summary>
        /// Uses the last tipped command even after its tip has closed. It returns true only when
        /// that command still resolves an F1 topic, after showing it.
        /// </summary>
        public bool ShowHelpForCurrentTip() {
            if(_f1HelpCommand != null) {
                string helpTopic = _f1HelpCommand.ResolvedF1HelpTopic;
                if(helpTopic != null) {
                    DomApplication.ShowHelp(helpTopic, _f1HelpCommand);
                    return true;
                }
            }

            return false;
        }
    }
}
