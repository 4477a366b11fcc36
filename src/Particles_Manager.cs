/*
 * Plays short effects from three fixed pools of scene particle objects: one for losing, one for
 * shapes and one for diamonds. Awake caches each object's transform and ParticleSystem. Each Play
 * call then takes the first system that is no longer alive, moves it to the given spot and plays
 * it. When a whole pool is busy, every object in it is turned off and slot 0 is restarted, so a
 * burst of calls still shows the newest effect at the cost of the older ones.
 */
using UnityEngine;

public class Particles_Manager : MonoBehaviour
{
	[Header("Values")]
	public GameObject[] LoseParticles;

	public GameObject[] ShapeParticles;

	public GameObject[] DiamondParticles;

	private ParticlesValues[] LoseParticlesValues;

	private ParticlesValues[] ShapeParticlesValues;

	private ParticlesValues[] DiamondParticleValues;

	private void Awake()
	{
		InitializeParticlesValues();
	}

	/// <summary>
	/// Caching the components here avoids a GetComponent call on every play. Each pooled object
	/// needs a ParticleSystem.
	/// </summary>
	private void InitializeParticlesValues()
	{
		LoseParticlesValues = new ParticlesValues[LoseParticles.Length];
		ShapeParticlesValues = new ParticlesValues[ShapeParticles.Length];
		DiamondParticleValues = new ParticlesValues[DiamondParticles.Length];
		for (int i = 0; i < LoseParticles.Length; i++)
		{
			ParticlesValues particlesValues = new ParticlesValues();
			particlesValues.thisGO = LoseParticles[i];
			particlesValues.thisTransform = LoseParticles[i].transform;
			particlesValues.thisParticle = LoseParticles[i].GetComponent<ParticleSystem>();
			LoseParticlesValues[i] = particlesValues;
		}
		for (int j = 0; j < ShapeParticles.Length; j++)
		{
			ParticlesValues particlesValues = new ParticlesValues();
			particlesValues.thisGO = ShapeParticles[j];
			particlesValues.thisTransform = ShapeParticles[j].transform;
			particlesValues.thisParticle = ShapeParticles[j].GetComponent<ParticleSystem>();
			ShapeParticlesValues[j] = particlesValues;
		}
		for (int k = 0; k < DiamondParticles.Length; k++)
		{
			ParticlesValues particlesValues = new ParticlesValues();
			particlesValues.thisGO = DiamondParticles[k];
			particlesValues.thisTransform = DiamondParticles[k].transform;
			particlesValues.thisParticle = DiamondParticles[k].GetComponent<ParticleSystem>();
			DiamondParticleValues[k] = particlesValues;
		}
	}

	public void PlayLoseParticle(Vector3 position)
	{
		bool allBusy = true;
		// Every slot is checked in order, so an idle system is always found if one exists.
		for (int i = 0; i < LoseParticlesValues.Length; i++)
		{
			if (!LoseParticlesValues[i].thisParticle.IsAlive())
			{
				LoseParticlesValues[i].thisGO.SetActive(true);
				LoseParticlesValues[i].thisTransform.position = position;
				LoseParticlesValues[i].thisParticle.Play();
				allBusy = false;
				break;
			}
		}
		// allBusy stays true only when no slot was free; finding a free slot ends the call here.
		if (!allBusy)
		{
			return;
		}
		// With an empty pool, this fallback indexes slot 0 and throws.
		for (int j = 0; j < LoseParticlesValues.Length; j++)
		{
			LoseParticlesValues[j].thisGO.SetActive(false);
		}
		LoseParticlesValues[0].thisGO.SetActive(true);
		LoseParticlesValues[0].thisTransform.position = position;
		LoseParticlesValues[0].thisParticle.Play();
	}

	public void PlayShapeParticle(Vector3 position, Color32 color)
	{
		bool allBusy = true;
		for (int i = 0; i < ShapeParticlesValues.Length; i++)
		{
			if (!ShapeParticlesValues[i].thisParticle.IsAlive())
			{
				// The colour is set before Play so the particles emitted by this run use it.
				ShapeParticlesValues[i].thisParticle.startColor = color;
				ShapeParticlesValues[i].thisGO.SetActive(true);
				ShapeParticlesValues[i].thisTransform.position = position;
				ShapeParticlesValues[i].thisParticle.Play();
				allBusy = false;
				break;
			}
		}
		if (!allBusy)
		{
			return;
		}
		for (int j = 0; j < ShapeParticlesValues.Length; j++)
		{
			ShapeParticlesValues[j].thisGO.SetActive(false);
		}
		// The reused slot gets the new colour too, replacing whatever colour the old effect used.
		ShapeParticlesValues[0].thisParticle.startColor = color;
		ShapeParticlesValues[0].thisGO.SetActive(true);
		ShapeParticlesValues[0].thisTransform.position = position;
		ShapeParticlesValues[0].thisParticle.Play();
	}

	/// <summary>
	/// Uses the same scheme as PlayLoseParticle, for the diamond pool.
	/// </summary>
	public void PlayDiamondParticle(Vector3 position)
	{
		bool allBusy = true;
		// Like the other two, this checks every slot in order, so it always finds an idle one if
		// any exists.
		for (int i = 0; i < DiamondParticleValues.Length; i++)
		{
			if (!DiamondParticleValues[i].thisParticle.IsAlive())
			{
				DiamondParticleValues[i].thisGO.SetActive(true);
				DiamondParticleValues[i].thisTransform.position = position;
				DiamondParticleValues[i].thisParticle.Play();
				allBusy = false;
				break;
			}
		}
		if (!allBusy)
		{
			return;
		}
		for (int j = 0; j < DiamondParticleValues.Length; j++)
		{
			DiamondParticleValues[j].thisGO.SetActive(false);
		}
		DiamondParticleValues[0].thisGO.SetActive(true);
		DiamondParticleValues[0].thisTransform.position = position;
		DiamondParticleValues[0].thisParticle.Play();
	}
}

/// <summary>
/// Holds the three cached references for one pooled effect, so the play methods can reach them
/// without lookups.
/// </summary>
public class ParticlesValues
{
	public GameObject thisGO;

	public Transform thisTransform;

	public ParticleSystem thisParticle;
}
