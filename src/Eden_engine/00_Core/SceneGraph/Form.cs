/*
 * Describes a form with a title, three button captions and an ordered list of child components;
 * Init resets all of them before calling the base.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden {
	/// <summary>
	/// Form component.
	/// </summary>
	public partial class SceneGraph
	{
		public class Form : Base
		{

			public string title = string.Empty;
			public string button1Title;
			public string button2Title;
			public string button3Title;
			public IList<Base> components;

			public Form(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.Form; } }

			public override void Init()
			{
				title = string.Empty;
				button1Title = string.Empty;
				button2Title = string.Empty;
				button3Title = string.Empty;
				// A new list on each Init, so any list handed out earlier keeps its old children.
				components = new List<Base>();
				base.Init ();
			}

			public override string ToString()
			{
				return string.Format("[MediaController] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}
		}
	}
}
