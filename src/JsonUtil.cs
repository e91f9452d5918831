/*
 * Reads an int or a string from a JSON token and reports success instead of throwing on a null
 * token or a format error. Failures set a sentinel value (int.MinValue or null) and return false.
 */
using System;
using Newtonsoft.Json.Linq;

public static class JsonUtil
{
	public static bool IntFromJToken(JToken token, out int value)
	{
		if (token != null)
		{
			try
			{
				// Only FormatException is caught and logged; other conversion exceptions still
				// propagate.
				value = token.Value<int>();
				return true;
			}
			catch (FormatException e)
			{
				debug.LogError(e);
			}
		}
		value = int.MinValue;
		return false;
	}

	public static bool StringFromJToken(JToken token, out string value)
	{
		if (token != null)
		{
			try
			{
				value = token.Value<string>();
				return true;
			}
			catch (FormatException e)
			{
				debug.LogError(e);
			}
		}
		value = null;
		return false;
	}
}
