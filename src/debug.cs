// The project's log: prints through the engine's Debug.
public static class debug
{
	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}
}
