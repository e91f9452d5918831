/*
 * Two callback contracts: one hears entries and exits with a tag, the other only the first entry
 * and the last exit.
 */
using UnityEngine;

public interface ITargetRecognizable
{
	void OnTargetEnterRecognitionArea(string listenerTag);
	void OnTargetExitRecognitionArea(string listenerTag);
}

public interface IMultiTargetRecognizable
{
	void OnFirstTargetEnterRecognitionArea();
	void OnLastTargetExitRecognitionArea();
}
