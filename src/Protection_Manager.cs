/*
 * Shows a protection effect. StartProtection sets isProtected and shows the particle and opaque
 * text; StopProtection clears the flag, stops the particle, and fades the text out over 0.5
 * seconds before hiding it.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class Protection_Manager : MonoBehaviour
{
	[Header("Values")]
	public ParticleSystem neverDieParticle;

	public TextMeshPro neverDieText;

	[HideInInspector]
	public bool isProtected;

	public void StartProtection()
	{
		isProtected = true;
		// Stopping a fade that is in progress keeps it from hiding the text just shown.
		StopCoroutine("NeverDieTextAnimation_CR");
		neverDieParticle.Play();
		neverDieText.color = Color.white;
		neverDieText.gameObject.SetActive(true);
	}

	public void StopProtection()
	{
		isProtected = false;
		StopNeverDieParticle();
		StopNeverDieTextAnimation();
	}

	public void DestroyProtectionText()
	{
		Destroy(neverDieText.gameObject);
	}

	private void StopNeverDieParticle()
	{
		neverDieParticle.Stop();
	}

	private void StopNeverDieTextAnimation()
	{
		// StartCoroutine cannot run on an inactive object, so the fade is skipped in that case.
		// Stopping first keeps only one fade running.
		if (gameObject.activeInHierarchy)
		{
			StopCoroutine("NeverDieTextAnimation_CR");
			StartCoroutine("NeverDieTextAnimation_CR");
		}
	}

	private IEnumerator NeverDieTextAnimation_CR()
	{
		Color start = neverDieText.color;
		Color target = new Color(1f, 1f, 1f, 0f);
		float time = 0f;
		float animationTime = 0.5f;
		while (time < 1f)
		{
			time += Time.deltaTime / animationTime;
			neverDieText.color = Color.Lerp(start, target, time);
			yield return null;
		}
		neverDieText.gameObject.SetActive(false);
	}
}
