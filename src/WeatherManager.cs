using UnityEngine;

public class WeatherManager : MonoBehaviour 
{
	public Material[] tree;
	
	public int weatherIndex;
	public int timeIndex;
	
	public GameObject Rain;
	public GameObject Storm;
	public GameObject Skydome;
	
	public GameObject overheadRain;
	
	public Material nightSky;
	
	public Light dirLight;
	
	public bool initialized;
	/// <summary>
	/// Finds the directional light and resets lightning, ambient light, fog, tree colours and the sky dome to their defaults.
	/// </summary>
	public void Initialize()
	{
		// Requires an object named "Directional light" with a Lightning component.
		dirLight = GameObject.Find("Directional light").GetComponent<Light>();
		dirLight.gameObject.GetComponent<Lightning>().enabled=false;
		
		
		RenderSettings.ambientLight= new Color32(100,100,100,255);
		
		RenderSettings.fog = false;
		
		Game.cameraManager.mainCamera.transform.FindChild("Fog").gameObject.SetActive(false);
		
		// Resets the trees to white so a darker shade from an earlier setup does not carry over.
		for(int i = 0; i < tree.Length; i++)
	   	{
	   	 tree[i].color = new Color32(255,255,255,255);
	   	}
	   	
		Skydome.SetActive(false);
		
		initialized=true;
	}
	
	/// <summary>
	/// This method sets the brightness of the trees to the shade selected by the index. Used with time and weather settings to 
	/// keep the overall brightness balance and feel of the scene.
	/// </summary>
	public void AdjustTreeBrightness(int index)
	{
	   // Only shades 0, 4 and 5 change the trees. Any other index leaves the current colours as
	   // they are.
	   if(index==0){
	   for(int i = 0; i < tree.Length; i++)
	   	{
	   	 tree[i].color = new Color32(70,70,70,255);
	   	}
	   }
	   if(index==4){
	   for(int i = 0; i < tree.Length; i++)
	   	{
	   	 tree[i].color = new Color32(200,200,200,255);
	   	}
	   }
	   if(index==5){
	   for(int i = 0; i < tree.Length; i++)
	   	{
	   	 tree[i].color = new Color32(25,25,25,255);
	   	}
	   }
	}
	/// <summary>
	/// This method sets what weather appears within the playing scene. With type 1 the weather is taken from the
	/// level table for the current tier and scenario, otherwise from the menu selection. Each weather then switches on its effects.
	/// </summary>
	public void weatherInit(int type)
	{
		try{
		 // Both effects are switched off first so that only the selected weather's effect stays
		 // active when this is called again.
		 Rain.SetActive(false);
		 Storm.SetActive(false);
		if(type==1){
		 weatherIndex=LevelManagement.weather[Game.tier,Game.scenario];
		}
		else{
			weatherIndex=MenuScript.weatherCount;
		}
		
		
		if(weatherIndex==2)
		{
			Skydome.SetActive(true);
			RenderSettings.ambientSkyColor = new Color32(100,100,100,255);
		}
		else if(weatherIndex==3)
		{
			RenderSettings.fog = true;
			RenderSettings.fogMode = FogMode.Exponential;
			// 0.8 / 100 gives an exponential fog density of 0.008.
			RenderSettings.fogDensity = .8f / 100f;
			Skydome.SetActive(true);
			
		}
		else if(weatherIndex==4)
		{
			Skydome.SetActive(true);
			Rain.SetActive(true);
			
			Rain.GetComponent<AudioSource>().Play();
			
			Game.boundsManager.rainDomeFlag=true;
			
			overheadRain = Game.weatherManager.Rain.transform.FindChild("FX_Rain2").gameObject;
		}
		else if(weatherIndex==5)
		{
			Skydome.SetActive(true);
			dirLight.gameObject.GetComponent<Lightning>().enabled=true;
			
			Storm.SetActive(true);
			
			Storm.GetComponent<AudioSource>().Play();
			
			Game.boundsManager.rainDomeFlag=true;
			
			overheadRain = Game.weatherManager.Storm.transform.FindChild("FX_Rain2").gameObject;
		}
		}catch(System.Exception e){
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	
	/// <summary>
	/// This time quick method adjusts the directional light and the brightness of the scene. Mostly by transform and added intensity.
	/// </summary>
	public void timeInit(int type)
	{
		try {
			if(type==1){
		  timeIndex=LevelManagement.time[Game.tier,Game.scenario];
			}
			else{
		  timeIndex=MenuScript.timeCount;
			}
			
		// Reads weatherIndex, so weatherInit must run before this method.
		if(timeIndex== 1)
		{
			dirLight.transform.eulerAngles = (new Vector3(45,0,0));
			dirLight.intensity = .5f;
		}
		else if(timeIndex== 2)
		{
			dirLight.transform.eulerAngles = (new Vector3(90,0,0));
			dirLight.intensity = .45f;
		}
		else if(timeIndex== 3)
		{
			dirLight.transform.eulerAngles = (new Vector3(135,0,0));
			dirLight.intensity = .55f;
		}
		else if(timeIndex== 4)
		{
			dirLight.transform.eulerAngles = (new Vector3(180,0,0));
			dirLight.intensity = .4f;
			AdjustTreeBrightness(4);
		}
		
		// Runs after the time-of-day cases, so weathers 2, 4 and 5 replace their light intensity
		// with 0.3 and darken the trees. Night (timeIndex 5) runs later still and overrides this
		// again.
		if(weatherIndex == 2 || weatherIndex == 4 || weatherIndex == 5)
		{
			dirLight.intensity = .3f;
			AdjustTreeBrightness(0);
		}
		
		if(timeIndex==5)
		{
			dirLight.transform.eulerAngles = (new Vector3(-10,0,0));
			dirLight.intensity=.4f;
			
			if(weatherIndex==3)
			{
			RenderSettings.fogColor= new Color32(15,15,15,255);
			}
			
			AdjustTreeBrightness(5);
			
			// Night hides the sky dome even when the weather switched it on, and shows the night
			// skybox instead.
			Skydome.SetActive(false);
			RenderSettings.skybox = nightSky;
		}
			}  catch(System.Exception e){
			PluginManager.handleException(e.StackTrace.ToString());
		}
		
	}

}
