using System.Collections.Generic;
using System;
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden
{
	public partial class SceneGraph
	{
		public partial class RemoteScenario : Base
		{
			/// <summary>
			/// Handles a remote reply or update by command type, then always stores the result and
			/// notifies with EChanger.Eve. Returns false only when the base class reports true, and
			/// then nothing here changes.
			/// </summary>
			public override bool SetValue(IEdenLogicParser sender, IEdenLogicFrame source, string senderCommand, uint parameterID, int mid, string strCommandType, Dictionary<string, object> jsonArgs)
			{
                Console.WriteLine("["+name+"]["+strCommandType +"]["+source +"]");
				if(base.SetValue(sender, source, senderCommand, parameterID, mid, strCommandType, jsonArgs) == true) { return false; }
				// Starts from the current state, so an unknown command type, or a value that is
				// missing or will not parse, still commits and notifies with the state unchanged.
				var newValue = m_value;
				if (strCommandType == "remotescenario_set")
				{
					// This is the reply to the command built in UpdateRecordedList, so the stored
					// list is marked stale.
					newValue = ESceneRecorderState.StopAndSave;  //STOPPED
                    _isListReady = false;
                }
				else if (strCommandType == "remotescenario_value_set" || strCommandType == "remotescenario_value_get")
				{
                    if (jsonArgs.ContainsKey("value"))
                    {
						int v = 0;
                        if (int.TryParse(syvelinJson.GetValueAsString(jsonArgs["value"]), out v))
                        {
                            // Any nonzero number maps to enum value 1 and zero maps to 0. For
                            // example, "5" and "1" give the same state.
                            newValue = (ESceneRecorderState)((v == 0) ? 0 : 1);
                        }
                    }
				}
				else if (strCommandType == "remotescenario_get")
				{
                    // Set before parsing, so the flag stays true even if the parse below throws
                    // part way through.
                    _isListReady = true;
                    try
                    {
						// A missing "scenario" key, an element that is not a dictionary, or a
						// failed lookup throws. The catch below ends parsing, and components keeps
						// whatever steps were added before the throw.
						List<object> listComponents = syvelinJson.GetArray(jsonArgs["scenario"]);
                        if(listComponents != null)
                        {
                            // Replaced only when the array is present; otherwise the previous list
                            // stays.
                            components = new List<RemoteScenarioSummary>();
                            foreach(Dictionary<string,object> itemComponent in listComponents)
                            {
                                // Entries missing any of the three keys add no step. The trailing
                                // entry written by SceneRecorder.ToLogicString carries only
                                // "playMode" and is read below.
                                if(itemComponent.ContainsKey("pid") && itemComponent.ContainsKey("value") && itemComponent.ContainsKey("ms_duration"))
                                {                                    
                                    // Works on a clone so applying the recorded value does not
                                    // change the live scene component. A null lookup result makes
                                    // Clone throw.
                                    Base tempBase = scene.GetComponentByReference(itemComponent["pid"].ToString()).Clone();
                                    String tempValue = itemComponent["value"].ToString();
                                    // A value that will not parse leaves the clone with the live
                                    // component's value. Dimmer and unlisted types are never
                                    // assigned a value.
                                    switch(tempBase.eType)                                    
                                    {
                                        case EType.Switch:
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as Switch).SetValue(newParsedValue); }
                                            break;
                                        }
                                                
                                        case EType.Pulse:       
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as Pulse).SetValue(newParsedValue); }
                                            break;
                                        }
                                                
                                        case EType.Lock:        
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as Lock).SetValue(newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.Shutter:     
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as Shutter).SetValue((EShutterValue)newParsedValue); }
                                            break;
                                        }

                                        case EType.Combo:       
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as Combo).SetValue(newParsedValue); }
                                            break;
                                        }
                                                
                                        case EType.Slider:      
                                        {
                                            float newParsedValue = 0f;
                                            if(float.TryParse(tempValue,out newParsedValue)) { (tempBase as Slider).SetValue(newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.Tuner:       
                                        {
                                            float newParsedValue = 0f;
                                            if(float.TryParse(tempValue,out newParsedValue)) { (tempBase as Tuner).SetValue(newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.Thermostat:  
                                        {
                                            float newParsedValue = 0f;
                                            if(float.TryParse(tempValue,out newParsedValue)) { (tempBase as Thermostat).SetValue(newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.TimedThermostat: 
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as TimedThermostat).SetValue(newParsedValue); }
                                            break;
                                        }
                                              
                                        case EType.Scenario:    
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as Scenario).SetValue(newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.RGBLight:    
                                        {
                                            uint newParsedValue = 0x00;
                                            if(uint.TryParse(tempValue, out newParsedValue)) { (tempBase as RGBLight).SetValue(newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.ColorPreset: 
                                        {
                                            uint newParsedValue = 0x00;
                                            if(uint.TryParse(tempValue, out newParsedValue)) { (tempBase as ColorPreset).SetValue(newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.Seeker:      
                                        {
                                            byte newParsedValue = 0x00;
                                            if(byte.TryParse(tempValue, out newParsedValue)) { (tempBase as Seeker).SetValue((ESeekerValue)newParsedValue); }
                                            break;
                                        }
                                        
                                        case EType.Dimmer:      break;                                            
                                    }
                                    
                                    int newDuration = 0;
                                    // On a parse failure TryParse leaves 0, so the step gets a
                                    // zero duration instead of being dropped.
                                    int.TryParse(itemComponent["ms_duration"].ToString(), out newDuration);
                                    
                                    components.Add(new RemoteScenarioSummary() { duration = newDuration, component = tempBase });
                                }
                                
                                // Checked on every entry, so the last one carrying "playMode"
                                // wins. If no entry has it, the previous play mode is kept.
                                if(itemComponent.ContainsKey("playMode"))
                                {
                                    switch(itemComponent["playMode"].ToString())
                                    {
                                        case "0": m_playMode = ESceneRecorderPlayMode.Sunrise; break;
                                        case "1": m_playMode = ESceneRecorderPlayMode.Sunset; break;
                                        case "2": m_playMode = ESceneRecorderPlayMode.Normal; break;
                                        default: m_playMode = ESceneRecorderPlayMode.Unknown; break;
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception e) { Console.WriteLine("ex on reading remotescenario_get json"); }
				}
			    m_value = newValue;
				m_isWaitingResponse = false;
				if (m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				return true;
			}
			
			/// <summary>
			/// Sends the numeric enum value, not its name.
			/// </summary>
			public override string ValueToString() { return ((int)m_value).ToString(); }
			
			/// <summary>
			/// Serialises the given steps into a "remotescenario_set" command for this scenario's
			/// reference and marks the scenario as stopped and waiting for a reply.
			/// </summary>
			public void UpdateRecordedList(List<RemoteScenarioSummary> list)
			{
				// A fresh recorder per call; Start also clears any records and sets the pid to
				// this reference.
				SceneRecorder sr = new SceneRecorder();
				sr.Start(reference);
				for(int i = 0; i < list.Count; i++)
				{
					if(list[i] == null) { continue; }
					var component = list[i].component;
					if(component != null) 
					{         
						// The explicit duration stops the recorder from measuring elapsed time,
						// unless it is negative. Passing false keeps consecutive steps with the
						// same pid as separate steps.
						sr.Add(component.reference, component.ValueToString() , false, list[i].duration);
					}
				}    
                // Must be set before ToLogicString, which writes the play mode into the command.
                sr.playMode = m_playMode;
                m_logicCommand.wantsReturn = true;
				m_logicCommand.command = "remotescenario_set";
				m_logicCommand.args = sr.ToLogicString();
				sr.Stop();

                // Captured before the next line overwrites the state.
                bool wasRecording = (m_value == ESceneRecorderState.Recording) ? true : false;
				m_value = ESceneRecorderState.StopAndSave;
				m_isWaitingResponse = true;
				if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Model); }

                // When the scenario was recording, the waiting flag is cleared at once and a
                // second callback fires with EChanger.Eve.
                if(m_value == ESceneRecorderState.Recording || wasRecording)
                {
                    m_isWaitingResponse = false;
				    if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
                }
			}
		}
	}
}
