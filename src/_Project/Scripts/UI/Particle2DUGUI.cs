/*
 * Restarts every child particle system from empty, then deactivates the object lifeTime seconds
 * later; replaying cancels any pending hide first.
 */
using System.Collections;
using UnityEngine;

public class Particle2DUGUI : MonoBehaviour
{
	public float lifeTime = 1.5f;

	public void Play()
	{
		StopAllCoroutines();
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.Clear();
			ps.Play();
		}
		StartCoroutine(HideLater());
	}

	IEnumerator HideLater()
	{
		yield return new WaitForSeconds(lifeTime);
		gameObject.SetActive(false);
	}
}
