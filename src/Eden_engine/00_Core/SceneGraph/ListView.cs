/*
 * Holds child components and a text filter. The components property returns the full list when the
 * filter is empty and the filtered subset otherwise. The subset is rebuilt when the filter text
 * changes or when a child reports a Model-side change, and each rebuild fires the
 * components-change callback. Children are subscribed in AddComponent and unsubscribed in Init.
 */
using System.Collections.Generic;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {

	/// <summary>
	/// ListView component.
	/// </summary>
	public partial class SceneGraph
	{
		public class ListView : Base
		{
			public delegate void PtrOnComponentsChangeCallback(ListView sender);
			protected PtrOnComponentsChangeCallback m_onComponentsChangeCallback;

			private List<Base> m_components = new List<Base>();
			private List<Base> m_filteredComponents = new List<Base>();
			private string m_filterValue = string.Empty;

			public ListView(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.ListView; } }

			public PtrOnComponentsChangeCallback onComponentsChangeCallback
			{
				get { return m_onComponentsChangeCallback; }
				set { m_onComponentsChangeCallback = value; }
			}

			public IList<Base> components
			{
				get 
				{
					IList<Base> components = null;
					// Returns the live internal list, not a copy. For example, filter "" gives all
					// of m_components, while filter "on" gives only the children whose
					// HasValueEqualTo("on") was true at the last rebuild.
					if(string.IsNullOrEmpty(m_filterValue) == true) { components = m_components; } else { components = m_filteredComponents; }
					return components;
				}
			}

			public int totalComponents { get { return m_components.Count; } }

			public void AddComponent(Base component)
			{
				// A new child is not checked against the current filter until the next rebuild.
				// Adding the same child twice subscribes it twice.
				m_components.Add(component);
				component.onValueChangeCallback += onBaseItemChange;
			}

			public string filterValue
			{
				get { return m_filterValue; }
				set 
				{ 
					if(value != m_filterValue) 
					{ 
						m_filterValue = value;
						update_filtered_components();
					}
				}
			}

			public override void Init()
			{
				base.Init ();

				// Detaches from the children before dropping them, so they no longer trigger
				// rebuilds on this list.
				for(int i = 0; i < m_components.Count; i++) { m_components[i].onValueChangeCallback -= onBaseItemChange; }
				m_components.Clear();
				m_filteredComponents.Clear();
				m_filterValue = string.Empty;
			}

			public override string ToString()
			{
				return string.Format("[ListView] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue (frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.CharString)
				{
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(int index, int option, int value)
			{
			}

			private void onBaseItemChange(Base sender, EChanger eChanger)
			{
				// Eve-side changes from a child do not refilter; only Model-side ones do.
				if(eChanger == EChanger.Model) { update_filtered_components(); }
			}

			private void update_filtered_components()
			{
				m_filteredComponents.Clear();

				for(int i = 0; i < m_components.Count; i++)
				{
					if(m_components[i].HasValueEqualTo(m_filterValue) == true) { m_filteredComponents.Add(m_components[i]); }
				}

				if(m_onComponentsChangeCallback != null) { m_onComponentsChangeCallback(this); }
			}
		}
	}
}
