/*
 * Stores a snapshot of the global fog render settings (colour, density, start and end distance,
 * mode and on/off flag) and writes it back later. SaveSettings must run first; otherwise
 * RestoreSettings writes the fields' default values.
 */
using UnityEngine;

public class RenderSettingsSaver : SingletonMonoBehaviour<RenderSettingsSaver>
{
	private Color fogColor;

	private float fogDensity;

	private float fogEndDistance;

	private float fogStartDistance;

	private FogMode fogMode;

	private bool fog;

	public void SaveSettings()
	{
		fogColor = RenderSettings.fogColor;
		fogDensity = RenderSettings.fogDensity;
		fogEndDistance = RenderSettings.fogEndDistance;
		fogStartDistance = RenderSettings.fogStartDistance;
		fogMode = RenderSettings.fogMode;
		fog = RenderSettings.fog;
	}

	public void RestoreSettings()
	{
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fog = fog;
	}
}
