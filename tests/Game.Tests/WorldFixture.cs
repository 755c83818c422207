using System;
using System.IO;
using UnityEngine;
using Xunit;

[CollectionDefinition("World", DisableParallelization = true)]
public class WorldCollection { }

/// <summary>
/// Base of every test class: a reset world and a temporary persistentDataPath of its own.
/// </summary>
[Collection("World")]
public abstract class WorldTest : IDisposable
{
	protected readonly string dataDir;

	protected WorldTest()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		EngineHost.Reset();
		EngineHost.SetDataPaths(dataDir, Path.Combine(AppContext.BaseDirectory, "data"));
	}

	/// <summary>A new active object with the given components, placed at a position.</summary>
	protected static GameObject Make(string name, Vector3 position, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		foreach (var t in components)
			go.AddComponent(t);
		return go;
	}

	/// <summary>The handlers that SavingManager's OnLoaded event calls after a load.</summary>
	protected static Delegate[] LoadHandlers()
	{
		var loaded = (Delegate)typeof(SavingManager).GetField("OnLoaded", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SavingManager.GetInstance());
		return loaded?.GetInvocationList() ?? new Delegate[0];
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
