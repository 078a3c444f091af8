/*
 * An empty MonoBehaviour with an explicit empty constructor; it adds no behaviour.
 */
using UnityEngine;

public class PropView : MonoBehaviour
{
	public PropView()
	{
		
	}
}
