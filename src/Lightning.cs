using UnityEngine;
using System.Collections.Generic;

public class Lightning : MonoBehaviour
{
	private float lastTime;




	//these are settings for lightnings




	//define the minimum amount of time between each strikes
	public float MinLightningTimeDistance = 5.0f;
	//define the maximum amount of time between each strikes
	public float MaxLightningTimeDistance = 25.0f;
	//define the minimum length of time of a strike 
	public float MinLightningFlashLength = 0.2f;
	//define the maximum length of time of a strike
	public float MaxLightningFlashLength = 0.8f;
	//define the maximal amount of series of flashes
	public int MaxLightningFlashes = 2;
	//define the minimum time distance between two strike flashes
	public float MinFlashTimeDistance = 0.3f;
	//define the maximum time distance between two strike flashes
	public float MaxFlashTimeDistance = 0.6f;
	//define the intensity of the strike at the start of it
	public float FlashStartIntensity = 1.5f;







	//these are variables for internal calculations

	//currnet length of time (used inernally)
	private float CurrentFlashLength;
	//time of next lightning (used in calculations)
	private float NextLightningTime;
	//next number of flashes (used in calculations)
	private int NextLightningFlashes;
	//next lentgth of lightning (used in calculations)
	private float NextLightningLength;
	//cooldown for next flash (used in calculations)
	private float FlashCooldown;
	//step of intensity change based on time speed (used in calculations)
	private float FlashIntensityStep;
	//List of thunders
	public List<AudioClip> LightningSounds;

	void Start()
	{


	}



	/// <summary>
	/// The first strike comes 5–25 seconds after Awake with the default settings.
	/// </summary>
	void Awake()
	{
		//init next lightning
		GenerateLightning();
	}

	//function to generate a new lightning
	public void GenerateLightning()
	{
		//time of next lightning
		NextLightningTime = UnityEngine.Random.Range(MinLightningTimeDistance, MaxLightningTimeDistance) + Time.time;
		//length of next lightning
		NextLightningLength = UnityEngine.Random.Range(MinLightningFlashLength, MaxLightningFlashLength);
		//and number of flahes
		NextLightningFlashes = UnityEngine.Random.Range(1,MaxLightningFlashes + 1);
	}

	//update
	void Update()
	{



		//if the light is enabled a flash is in progress
		if(GetComponent<Light>().enabled)
		{		
			//increase current time length
			CurrentFlashLength += Time.deltaTime;

			//check if current is over the time required
			if(CurrentFlashLength >= NextLightningLength)
			{
				//reset values
				CurrentFlashLength = 0.0f;
				// With the light off, the next Update either counts down FlashCooldown within a
				// series or waits for NextLightningTime.
				GetComponent<Light>().enabled = false;
				// GenerateLightning always picks at least 1 flash, since the integer Range
				// excludes its max. This count therefore reaches exactly 0 at the end of a series.
				NextLightningFlashes--;

				//end of flashes
				if(NextLightningFlashes == 0)
				{
					//create a new one
					GenerateLightning();
				}
				else
				{
					//other flash ahead, prepare timer for next flash
					FlashCooldown = UnityEngine.Random.Range(MinFlashTimeDistance, MaxFlashTimeDistance);
				}
			}
			else
			{
				//not done lets decrease its intensity
				GetComponent<Light>().intensity -= FlashIntensityStep * Time.deltaTime;
			}
		}
		else
		{
			//if we are in cooldown we continue
			if(FlashCooldown > 0.0f)
			{
				//decrease the time for each frame update
				FlashCooldown -= Time.deltaTime;

				//if its zero that means we start new flash
				if(FlashCooldown <= 0.0f)
				{
					//start new lightning
					StartLightning();
				}
			}
			else
			{
				//just a new event, wait for opportunity for next event
				if(Time.time >= NextLightningTime)
				{
					//new lightning
					StartLightning();
				}
			}
		}
	}







	/// <summary>
	/// Every flash in a series reuses NextLightningLength, so the intensity falls linearly to about
	/// 0 as the flash ends. For example, 1.5 / 0.5 s = 3 per second.
	/// </summary>
	void StartLightning()
	{
		//set the speed of the step so we duimish teh intensity as its flashing
		FlashIntensityStep = FlashStartIntensity / NextLightningLength;
		//set the intensity to maximum
		GetComponent<Light>().intensity = FlashStartIntensity;
		//enable the flash
		GetComponent<Light>().enabled = true;
		// With no list assigned, the flash shows without thunder.
		if(LightningSounds != null)
		{
			// The integer Range excludes Count, so the index stays within the list. Camera.main
			// must exist here.
			if(LightningSounds.Count > 0)
			{
				//there is at least one sound out there to declare the lightning
				AudioSource.PlayClipAtPoint(LightningSounds[UnityEngine.Random.Range(0,LightningSounds.Count)], Camera.main.transform.position);
			}
		}
	}
}
