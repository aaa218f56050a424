/*
 * Stores brush preset data for the ParticlePlayground library as serialized fields, with no
 * behaviour of its own.
 */
using UnityEngine;
using ParticlePlayground;

public class PlaygroundBrushPresetC : MonoBehaviour {
	public string presetName = "Brush";
	public Texture2D texture;
	public BRUSHDETAILC detail;
	public float scale = 1.0f;
	public float distance = 10000.0f;
	public float spacing = 0.1f;
	public bool exceedMaxStopsPaint;
}
