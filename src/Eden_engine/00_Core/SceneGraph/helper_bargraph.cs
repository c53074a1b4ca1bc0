using System.Globalization;

namespace syvelin.Eden {
	/// <summary>
	/// Loader helper: keeps a BarGraph's value following its data Info.
	/// </summary>
	public partial class SceneGraph
	{
		public class helper_bargraph
		{
			public BarGraph item;

			public helper_bargraph() { }

			// data given as the first metric of "gui/components"
			public void Callback0(Base sender, EChanger eChanger)
			{
				float value = 0.0f;
				if(item != null && item.data != null && float.TryParse(item.data.value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) == true)
				{
					item.SetValue(value, eChanger);
				}
			}

			// data given as the component reference alone
			public void Callback1(Base sender, EChanger eChanger)
			{
				Callback0(sender, eChanger);
			}
		}
	}
}
