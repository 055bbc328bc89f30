using System;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from an empty engine: no scene, no prefs, no listeners.</summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Host.Reset();
		MessageDispatcher.Restart();
		LightManager.currentLightType = LightManager.LightTypes.LIGHT;
	}

	public void Dispose()
	{
		Host.Reset();
		MessageDispatcher.Restart();
	}
}
