/*
 * Switches the level between light and dark. A boss light point being hit toggles the shared
 * static type, and the enemy manager and the listeners of onStartLightChange are told at once. A
 * particle effect is started at the point, and the textures swap only when that effect reports it
 * has finished, followed by onFinishLightChange. Awake applies the initial type. load restores a
 * saved type and, only if it differs, updates the textures, the enemies and the listeners
 * immediately.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChangeLightObjects
{
	public Material material;
	public Texture darkTexture;
	public Texture lightTexture;
	
	public void changeTexture(LightManager.LightTypes lightType)
	{
		if(lightType == LightManager.LightTypes.LIGHT){
			material.SetTexture("_MainTex",lightTexture);
		}else{
			material.SetTexture("_MainTex",darkTexture);
		}
	}
}

public class LightManager : SalvableMonoBehaviour {

	public enum LightTypes{
		LIGHT,
		DARK
	}

	protected const string CHANGE_LIGHT = "change_lightTimes";
	protected const string CURRENT_LIGHT = "current_light";
	
	public EnemyManager enemyManager;
	public List<ChangeLightObjects> changeLightObjects;
	public List<Transform> lightPoints;
	public ParticleSystem lightChangeEffect;
	
	public LightTypes initialLightType;

	protected int _changeLightTimes;
	
	/// <summary>
	/// Static, so every instance and any other code reading it share one value; Awake resets it to
	/// initialLightType.
	/// </summary>
	public static LightTypes currentLightType;
		
	public int changeLightTimes{
		get{ return _changeLightTimes;}
	}
	
    protected override void Awake()
    {
		base.Awake();
		_changeLightTimes = 0;
		
		//Change boss pointlights eventHander
		foreach(Transform lightPoint in lightPoints)
		{
			// Every listed transform needs a LightPoint component, since its hit delegate is wired
			// here.
			lightPoint.GetComponent<LightPoint>().targetHitDelegate = new LightPoint.TargetHitDeletage(targetHitLight);
		}
		
		currentLightType = initialLightType;
		changeObjectsLight();
		enemyManager.changeLightType(currentLightType);
    }
	
	public void targetHitLight(Transform lightPoint, Transform target)
	{
		// A plain toggle: each hit flips LIGHT to DARK or DARK to LIGHT.
		if(currentLightType == LightTypes.LIGHT){
			currentLightType = LightTypes.DARK;
		}else if(currentLightType == LightTypes.DARK){
			currentLightType = LightTypes.LIGHT;
		}
		
		
		//Set particle postion end play
		ParticleSystem particle = (ParticleSystem) ParticleSystem.Instantiate(lightChangeEffect);
		particle.transform.position = lightPoint.position;
		particle.GetComponentInChildren<LightChangeEffect>().start(enemyManager,new LightChangeEffect.changeEffectFinish(changeEffectFinish));
		if(!SaveAndLoadUtil.getAudioEnabled()){
			particle.GetComponentInChildren<AudioSource>().Stop();
		}
		// Enemies switch light as soon as the hit happens, while the scenery textures wait for
		// changeEffectFinish.
		enemyManager.changeLightType(currentLightType);
		MessageDispatcher.Broadcast<LightMessager>(new LightMessager("onStartLightChange",currentLightType),DispatcherMode.DONT_REQUIRE_LISTENER);
		
		_changeLightTimes++;
	}
	
	protected void changeEffectFinish()
	{		
		changeObjectsLight();
		MessageDispatcher.Broadcast<LightMessager>(new LightMessager("onFinishLightChange",currentLightType),DispatcherMode.DONT_REQUIRE_LISTENER);		
	}
	
    public void changeObjectsLight()
    {
        foreach (ChangeLightObjects light in changeLightObjects)
        {
            light.changeTexture(currentLightType);
        }
    }

    public override void save(int save)
    {
        PlayerPrefs.SetInt(CHANGE_LIGHT, changeLightTimes);
        PlayerPrefs.SetInt(CURRENT_LIGHT, (int)currentLightType);
        base.save(save);
    }

	public override void load (int save)
	{
        _changeLightTimes = PlayerPrefs.GetInt(CHANGE_LIGHT);
        // Falls back to initialLightType when no type was saved.
        LightTypes tempLightType = (LightTypes)PlayerPrefs.GetInt(CURRENT_LIGHT, (int)initialLightType);
        if (tempLightType != currentLightType)
        {
            currentLightType = tempLightType;
            changeObjectsLight();
            enemyManager.changeLightType(currentLightType);
			// The extra true argument sets this broadcast apart from one started by a hit.
			MessageDispatcher.Broadcast<LightMessager>(new LightMessager("onStartLightChange",currentLightType, true),DispatcherMode.DONT_REQUIRE_LISTENER);
        }
	}
}
