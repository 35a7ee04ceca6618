using UnityEngine;

/// <summary>
/// Sets the scene's fog for its track type: thick for fog and sand, none otherwise.
/// </summary>
public class WeatherManager : MonoBehaviour
{
	public TRACK_TYPE Type;
	public Color FogColor = Color.gray;

	public void SetFogParams()
	{
		bool fog = Type == TRACK_TYPE.COUNTRY_FOG_DAY || Type == TRACK_TYPE.COUNTRY_FOG_NIGHT || Type == TRACK_TYPE.DESERT_FOG || Type == TRACK_TYPE.DESERT_SAND;
		RenderSettings.fog = fog;
		RenderSettings.fogColor = FogColor;
		RenderSettings.fogDensity = fog ? 0.02f : 0;
	}
}
