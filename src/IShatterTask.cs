/*
 * Declares a task contract whose only member is a parameterless Run method.
 */
using UnityEngine;

public interface IShatterTask
{
	void Run();
}
