/*
 * Shared test helpers. Level resets the engine, starts the named scene and runs one frame; All
 * finds every live object of a type.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helpers: the example's levels, started afresh.
static class Play
{
	public static void Level(string name)
	{
		Engine.Reset();
		Scenes.Start(name);
		Engine.Frame();
	}

	public static YCar Car => GameLevel.instance.playerCar;

	public static T[] All<T>() where T : Object => (T[])Object.FindObjectsOfType(typeof(T));
}
