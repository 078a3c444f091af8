/*
 * Every 0.1 s, emits dirt particles for each DriveTrain under the parent, using one legacy
 * particle emitter for all wheels in turn. For each wheel whose clamped GetThrowDirt exceeds 0.01,
 * the emission rate, tint alpha and local velocity are scaled by that amount. The emitter is then
 * moved to the wheel's throw position before a manual Emit.
 */
using System.Collections;
using UnityEngine;

public class ThrowDirt : MonoBehaviour
{
	DriveTrain[]	wheels;
	Vector3			lv;
	
	// Use this for initialization
	void Start ()
	{
		// The base velocity is saved so that scaling it for each burst does not compound.
		lv = particleEmitter.localVelocity;
		
		wheels = transform.parent.GetComponentsInChildren<DriveTrain>();
		
		particleEmitter.emit = false;
	
		StartCoroutine( EmitDirt() );
	}
	
    IEnumerator EmitDirt()
    {
		while ( true )
		{
			foreach( DriveTrain wheel in wheels )
			{
				float throwDirt = Mathf.Clamp01( wheel.GetThrowDirt() );
				if ( throwDirt > 0.01f )
				{
					particleEmitter.minEmission = 5.0f * throwDirt;
					particleEmitter.maxEmission = 10.0f * throwDirt;
					
					Color c = renderer.material.GetColor("_TintColor");
					// For example, throwDirt 0.4 gives alpha 0.7 and an emission range of 2 to 4.
					c.a = Mathf.Clamp01(0.5f + 0.5f * throwDirt);
					renderer.material.SetColor("_TintColor", 
					                           c);
					
					particleEmitter.localVelocity = lv * throwDirt;
					
					transform.position = wheel.GetThrowDirtPos();
					
					particleEmitter.Emit();
				}
				
			}
			
			yield return new WaitForSeconds(0.1f);

		}
    }
	
}
