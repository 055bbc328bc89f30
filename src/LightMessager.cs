/*
 * Announces the start or finish of a light change, with the light type and whether it happens
 * during a reload.
 */
using UnityEngine;

public class LightMessager : Message {
	
	public const string ON_START_LIGHT_CHANGE = "onStartLightChange";
	public const string ON_FINISH_LIGHT_CHANGE = "onFinishLightChange";
	
	public LightManager.LightTypes lightType;
	public bool isReloading;
	
	/// <summary>
	/// isReloading defaults to false, so callers may leave it out.
	/// </summary>
	public LightMessager(string type, LightManager.LightTypes lightType, bool isReloading = false) : base(type) {
		this.lightType = lightType;
		this.isReloading = isReloading;
	}
}
