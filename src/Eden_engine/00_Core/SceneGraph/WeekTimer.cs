/*
 * Marks a week timer as default or not. Init resets that flag and sets m_isLogicComponent to false
 * after the base init, so this value wins over whatever the base sets.
 */
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// WeekTimer component.
	/// </summary>
	public partial class SceneGraph
	{
		public class WeekTimer : Base
		{			
			public bool isDefault;

			public WeekTimer(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.WeekTimer; } }

			public override void Init()
			{
			    base.Init ();
				isDefault 						= false;
				m_isLogicComponent 				= false;
			}

			public override string ToString()
			{
				return string.Format("[WeekTimer] type={0},reference={1},name={2},default={3}", 
					eType,
					reference,
					name,
					isDefault);
			}
		}
	}
}
