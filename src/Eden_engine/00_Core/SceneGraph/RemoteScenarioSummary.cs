namespace syvelin.Eden
{
	public partial class SceneGraph
	{
		/// <summary>
		/// One recorded step of a remote scenario: a copy of the component with the value it sets, and the time before it.
		/// </summary>
		public class RemoteScenarioSummary
		{
			/// <summary>
			/// Copy of a scene component; its ValueToString is what gets recorded.
			/// </summary>
			public Base component;
			public int duration;	// ms

			public RemoteScenarioSummary()
			{}
		}
	}
}
