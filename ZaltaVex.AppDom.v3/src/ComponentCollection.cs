using System;
using System.IO;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// The loaded <see cref="ApplicationComponent"/>s. Adding a component registers it in
	/// <see cref="DomSettings.Dom.Components"/> when it is not registered yet; removing one
	/// uninitializes it.
	/// </summary>
	public class ComponentCollection : WithEventsCollection
	{
		internal ComponentCollection() {}

		public ApplicationComponent this[int index]
		{
			get {return List[index] as ApplicationComponent;}
		}

		/// <summary>
		/// The first loaded component of the type, or null.
		/// </summary>
		public ApplicationComponent this[Type type]
		{
			get
			{
				foreach (ApplicationComponent comp in this)
				{
					if (type.IsInstanceOfType(comp))
						return comp;
				}
				return null;
			}
		}

		/// <summary>
		/// The loaded component whose type has the full name, or null.
		/// </summary>
		public ApplicationComponent GetByType(string typeName)
		{
			foreach (ApplicationComponent comp in this)
			{
				if (comp.GetType().FullName == typeName)
					return comp;
			}
			return null;
		}

		public int Add(ApplicationComponent component)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			if (GetByType(component.GetType().FullName) != null)
				throw new AppDomException("E_ComponentAlreadyLoaded", component.GetType().FullName);

			int index = List.Add(component);

			Type type = component.GetType();
			if (DomSettings.Dom.Components[type.FullName] == null)
			{
				DomSettings.Dom.Component reg = DomSettings.Dom.Components.Add(type.FullName);
				reg.Type = type.FullName;
				reg.Name = component.Name;
				reg.Description = component.Description;
				reg.BuiltIn = component.BuiltIn;
				if (!component.BuiltIn)
					reg.Path = type.Assembly.Location;
				reg.Load = true;
				component.Added();
			}
			return index;
		}

		/// <summary>
		/// Uninitializes and removes the component; the registration is left for the caller to
		/// delete.
		/// </summary>
		public void Remove(ApplicationComponent component)
		{
			if (component == null || !List.Contains(component))
				return;
			if (!component.CanRemove)
				throw new AppDomException("E_ComponentCannotBeRemoved", component.Name);
			component.Uninitialize();
			component.Removed();
			List.Remove(component);
		}
	}
}
