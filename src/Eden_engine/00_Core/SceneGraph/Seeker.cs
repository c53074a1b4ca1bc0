/*
 * Tracks which seek button is held or released, using two pulse nodes whose references identify
 * the frames for previous and next. Each frame carrying a byte is matched by parameter ID to one
 * of the pulses and turned into a play or stop state. SetValue(ESeekerValue) sets the state
 * locally, waits for a response and records the state's number while the scene recorder is
 * recording.
 */
namespace syvelin.Eden {
	/// <summary>
	/// Seeker component: a previous and a next button, each held to play and released to stop.
	/// </summary>
	public partial class SceneGraph
	{
		public class Seeker : Base
		{
			private ESeekerValue m_value = ESeekerValue.Idle;

			// [binary data subscription]
			public Pulse prev;
			public Pulse next;

			public Seeker(Scene scene) : base(scene)
			{
				prev = new Pulse(scene);
				next = new Pulse(scene);
			}

			public override EType eType { get { return EType.Seeker; } }

			public override void Init()
			{
				base.Init ();
				// Init resets the two pulses in place, keeping the objects the constructor
				// created.
				prev.Init();
				next.Init();
				m_value = ESeekerValue.Idle;
			}

			public override void CopyFrom(Base node)
			{
				base.CopyFrom(node);
				Seeker seeker = node as Seeker;
				if(seeker != null)
				{
					// The pulses are shared, not copied, so after Clone the clone's own pulses
					// from its constructor are replaced by the source's.
					prev = seeker.prev;
					next = seeker.next;
					m_value = seeker.m_value;
				}
			}

			public override Base Clone()
			{
				Seeker seeker = new Seeker(scene);
				seeker.Init();
				seeker.CopyFrom(this);
				return seeker;
			}

			public override string ToString()
			{
				return string.Format("[Seeker] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public ESeekerValue value { get { return m_value; } }

			public override bool HasValueEqualTo(string strCompare) { return ValueToString() == strCompare; }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.UChar)
				{
					string strID = frame.parameterID.ToString();
					bool isPlaying = frame.GetAsUChar() != 0;
					// A frame whose ID matches next.reference gives NextPlay with a nonzero byte
					// and NextStop with 0. An ID matching neither pulse returns without a
					// callback.
					if(strID == prev.reference) { m_value = isPlaying ? ESeekerValue.PrevPlay : ESeekerValue.PrevStop; }
					else if(strID == next.reference) { m_value = isPlaying ? ESeekerValue.NextPlay : ESeekerValue.NextStop; }
					else { return; }
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			public void SetValue(ESeekerValue value)
			{
				if(m_value != value)
				{
					m_value = value;
					m_isWaitingResponse = true;
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }
					if(scene.sceneRecorder != null && scene.sceneRecorder.isRecording) { scene.sceneRecorder.Add(reference, ValueToString(), false, -1); }
				}
			}

			public override string ValueToString() { return ((int)m_value).ToString(); }
		}
	}
}
