/*
 * Base asset for remote-configurable settings; ID defaults to the asset name, and subclasses
 * supply their JSON.
 */
using UnityEngine;
using RalmeNex;

public abstract class RemoteConfigObject : ScriptableObject 
{
	public const string DIR_NAME = "RemoteConfigs";
	
	public virtual string ID {
		get { 
			return name;
		}
	}

	[ContextMenu("SaveToFile")]
	public void SaveToFile () {
	}

	protected abstract string ConfigObjectJson {
		get;
	}
}
