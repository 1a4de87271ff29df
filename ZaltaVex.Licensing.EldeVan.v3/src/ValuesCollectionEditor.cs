/*
 * Edits the string name/value pairs of an IDictionary in a grid. It uses a CollectionMapper whose
 * rows are two-element string arrays. Mapper events push row adds, removes and edits into the
 * dictionary. When the dictionary implements IChange, its Changed events are copied back into the
 * rows, which keeps both sides in step. _currentKey, captured in BeforeEdit, ties a row's later
 * name and value edits to its dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using Infragistics.Win.UltraWinGrid;
using System.Drawing.Design;
using Infragistics.Win.UltraWinTree;
using System.ComponentModel;
using DE = System.ComponentModel.Design.DesignerTransaction;
using ZaltaVex.Licensing.v3;
using System.Collections;
using ZaltaVex.Licensing.Management.v3;
using Infragistics.Win;
using Elrora.Shared;
using System.Drawing;
using System.Web;
using Elrora.Shared.Wizards;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	public class ValuesCollectionEditor : Grid
	{
		public ValuesCollectionEditor()
		{

			CollectionMapper.MappedProperty property = new CollectionMapper.MappedProperty();
			property.Name = "Name";
			property.VirtualType = "System.String";
			_mapper.Properties.Add(property);
			property = new CollectionMapper.MappedProperty();
			property.Name = "Value";
			property.VirtualType = "System.String";
			_mapper.Properties.Add(property);
		
			this.AutoDelete = true;
							
			_mapper.AfterRemove +=_mapper_AfterRemove;
			_mapper.BeforeAddNew += _mapper_BeforeAddNew;
			_mapper.AfterAddNew += _mapper_AfterAddNew;
			_mapper.Validate += _mapper_Validate;
			_mapper.AfterEdit += _mapper_AfterEdit;
			_mapper.BeforeEdit += _mapper_BeforeEdit;
			
			this.DataSource = _mapper;
			
			this.NewPrompt = "New Value...";
		}
		
		private CollectionMapper _mapper = new CollectionMapper();
		private IDictionary _dictionary;
		private IChange _change;
		private string _propertyName;
		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// ValuesCollectionEditor
			this.Name = "ValuesCollectionEditor";
			this.Size = new System.Drawing.Size(492, 150);
			this.ResumeLayout(false);

		}
		
		[DefaultValue(null)]
		public IDictionary Dictionary
		{
			get
			{
				return _dictionary;
			}
			set
			{
				// Unsubscribes from the previous dictionary first, so its changes no longer reach
				// this grid.
				if (_change != null)
				{
					_change.Changed -= _change_Changed;
					_change = null;
				}
				
				_dictionary = value;
				
				_mapper.BeginUpdate();
				
				_mapper.Clear();
				
				if (value != null)
				{
					// A key or value that is not a string becomes null in the row.
					foreach (DictionaryEntry entry in value)
						_mapper.Add(new string[] {
							entry.Key as string,
							entry.Value as string});
				}
				
				_mapper.EndUpdate();
				
				// With no dictionary the grid is disabled, so rows cannot be edited without a
				// target.
				this.Enabled = value != null;
				
				_change = value as IChange;
				if (_change != null)
					_change.Changed += _change_Changed;
			}
		}
		
		public string PropertyName
		{
			get
			{
				// Once the layout has a first column, its header caption is the value returned;
				// before that, the stored name is returned.
				if (this.DisplayLayout.Bands.Count > 0 && this.DisplayLayout.Bands[0].Columns.Count > 0)
					return this.DisplayLayout.Bands[0].Columns[0].Header.Caption;
				return _propertyName;
			}
			set
			{
				_propertyName = value;
				
				if (this.DisplayLayout.Bands.Count > 0 && this.DisplayLayout.Bands[0].Columns.Count > 0)
					this.DisplayLayout.Bands[0].Columns[0].Header.Caption = value;
			}
		}
		
		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			base.OnInitializeLayout(e);

			// Applies a name that was set before the layout had columns.
			this.DisplayLayout.Bands[0].Columns[0].Header.Caption = _propertyName;
		}
		
		void _mapper_AfterAddNew(object sender, CollectionMapperEventArgs e)
		{
			string[] entry = e.Instance as string[];
			if (_dictionary != null)
				_dictionary[entry[0]] = entry[1];
		}
		
		void _mapper_Validate(object sender, CollectionMapperEventArgs e)
		{
			switch (e.Property)
			{
				case "Name":
					string value = e.Value as string;
					// Null or empty names are rejected through CancelReason.
					if (value == null || value.Length == 0)
						e.CancelReason = "Names cannot be empty.";
					break;
			}
		}

		void _mapper_BeforeAddNew(object sender, CollectionMapperEventArgs e)
		{
			// New rows get a key based on the current row count, for example "NewKey3" when three
			// rows exist, and an empty value.
			e.Instance = new string[] {
				"NewKey" + _mapper.Count,
				""};
		}
		
		void _mapper_AfterRemove(object sender, CollectionMapperEventArgs e)
		{
			string[] entry = e.Instance as string[];
			if (_dictionary != null)
				_dictionary.Remove(entry[0]);
		}
		
		private string _currentKey;

		void _mapper_AfterEdit(object sender, CollectionMapperEventArgs e)
		{
			if (_dictionary == null)
				return;

			// RootInstance is the edited row, so entry[1] holds its current value.
			string[] entry = e.RootInstance as string[];
			
			switch (e.Property)
			{
				case "Name":
					// Renaming removes the old key and stores the row's value under the new key;
					// for example, renaming "a" to "b" removes "a" and sets "b".
					if (_currentKey != null)
						_dictionary.Remove(_currentKey);
					_currentKey = e.Value as string;
					if (entry != null && entry[1] != null)
						_dictionary[_currentKey] = entry[1];
					break;
				case "Value":
					// A value edit needs a key captured in BeforeEdit; without one it is
					// cancelled.
					if (_currentKey == null)
					{
						e.CancelReason = "Please enter a name before entering a value.";
						break;
					}
					
					if (entry != null)
						_dictionary[_currentKey] = entry[1];
					break;
			}
		}
		
		void _mapper_BeforeEdit(object sender, CollectionMapperEventArgs e)
		{			
			// A null Property marks the start of a row edit, which is when the row's original key
			// is recorded.
			if (e.Property == null)
				_currentKey = ((string[] )e.RootInstance)[0];
		}
		private void _change_Changed(object sender, ChangeEventArgs e)
		{
			if (e.CollectionItem != null)
			{
				DictionaryEntry entry = (DictionaryEntry)e.CollectionItem;
				
				string[] current = null;
				object realForm = null;
				// Finds the row whose key equals the changed entry's key, using string value
				// equality.
				foreach (object o in _mapper)
				{
					string[] list = _mapper.GetRealObject(o) as string[];
					if (list[0] == entry.Key as string)
					{
						realForm = o;
						current = list;
						break;
					}
				}
				
				switch (e.CollectionAction)
				{
					case CollectionChangeAction.Add:
						// An Add is ignored when a row with that key already exists, which avoids
						// duplicate rows.
						if (realForm == null)
							_mapper.Add(new string[] {
								entry.Key as string,
								entry.Value as string});
						break;
					case CollectionChangeAction.Remove:
						if (realForm != null)
							_mapper.Remove(realForm);
						break;
					default:
						// Other actions update the value in place inside an update block, and only
						// when the value differs.
						if (current != null && current[1] != entry.Value as string)
						{
							_mapper.BeginUpdate();
							current[1] = entry.Value as string;
							_mapper.EndUpdate();
						}
						break;
				}
			}
		}
	}
}
