using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>Handles the data events of an <see cref="ObjectMapper"/>.</summary>
	public delegate void DataHandler(object sender, DataEventArgs e);

	/// <summary>
	/// Describes a value on its way between a bound object's property and a control, for the
	/// Format, Parse, GetValue, SetValue, DataValidation and DataError events of an
	/// <see cref="ObjectMapper"/>.
	/// </summary>
	/// <remarks>
	/// Handlers may replace <see cref="Value"/> (Format, Parse and GetValue), refuse a change by
	/// setting <see cref="Error"/> or <see cref="CancelEventArgs.Cancel"/> (DataValidation), or
	/// write the value themselves and set <see cref="Handled"/> (SetValue). A DataError event
	/// with a null <see cref="Error"/> means an earlier error has been cleared.
	/// </remarks>
	public class DataEventArgs : CancelEventArgs
	{
		ObjectMapper.MapInfo _mapInfo;
		object _instance;
		object _originalValue;
		object _value;
		Type _targetType;
		Exception _error;
		bool _handled;

		/// <summary>Creates the arguments for a value converted toward a type.</summary>
		/// <param name="mapInfo">The mapping the value belongs to.</param>
		/// <param name="instance">The object whose property is read or written.</param>
		/// <param name="value">The value.</param>
		/// <param name="targetType">The type the value must become.</param>
		public DataEventArgs(ObjectMapper.MapInfo mapInfo, object instance, object value, Type targetType)
		{
			_mapInfo = mapInfo;
			_instance = instance;
			_value = value;
			_targetType = targetType;
		}

		/// <summary>Creates the arguments for a value that replaces an original value.</summary>
		public DataEventArgs(ObjectMapper.MapInfo mapInfo, object instance, object originalValue, object value, Type targetType)
			: this(mapInfo, instance, value, targetType)
		{
			_originalValue = originalValue;
		}

		/// <summary>Creates the arguments for an error met while mapping a value.</summary>
		public DataEventArgs(ObjectMapper.MapInfo mapInfo, object instance, object originalValue, object value, Exception error)
			: this(mapInfo, instance, value, (Type)null)
		{
			_originalValue = originalValue;
			_error = error;
		}

		/// <summary>The mapping between the control and the property.</summary>
		public ObjectMapper.MapInfo MapInfo
		{
			get { return _mapInfo; }
		}

		/// <summary>The mapped control, or null.</summary>
		public Control Control
		{
			get { return _mapInfo == null ? null : _mapInfo.Control; }
		}

		/// <summary>The source property as the mapping names it, such as "Name" or "Address.City".</summary>
		public string Property
		{
			get { return _mapInfo == null ? null : _mapInfo.SourceProperty; }
		}

		/// <summary>The object whose property is read or written.</summary>
		public object Instance
		{
			get { return _instance; }
		}

		/// <summary>The property's value before the user changed it.</summary>
		public object OriginalValue
		{
			get { return _originalValue; }
			set { _originalValue = value; }
		}

		/// <summary>The value; handlers may replace it.</summary>
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>The type the value must become; handlers may change it.</summary>
		public Type TargetType
		{
			get { return _targetType; }
			set { _targetType = value; }
		}

		/// <summary>The error, or null when there is none. Setting an error on validation refuses the value.</summary>
		public Exception Error
		{
			get { return _error; }
			set
			{
				_error = value;
				if (value != null)
					Cancel = true;
			}
		}

		/// <summary>Set by a SetValue handler that wrote the value itself.</summary>
		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}
	}
}
