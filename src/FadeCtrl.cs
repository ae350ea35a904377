/*
 * Switches every child renderer between a translucent look and its original appearance. Awake
 * records each material's shader and colour per renderer. FadeIn gives every material the
 * Transparent/Diffuse shader with white at 0.2 alpha, and FadeOut restores the recorded shader and
 * colour by index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 渐隐渐显效果
/// </summary>
public class FadeCtrl : MonoBehaviour {
	
	private float fadevalue;
	
	/// <summary>
	/// Both maps are keyed by renderer and hold arrays indexed in the same order as that renderer's
	/// materials.
	/// </summary>
	private Dictionary<Renderer,Shader[]> originalShader = new Dictionary<Renderer, Shader[]>(); //初始shader
	private Dictionary<Renderer,Color[]> originalColor = new Dictionary<Renderer, Color[]>(); //初始颜色
	
	private bool fadein; //是否显示
	private float time; //时间
	
	private bool complete;
	private float duration = 0.5f; //动画的时间间隔
	
	void Awake()
	{
		Renderer[] _renderers = GetComponentsInChildren<Renderer>();
		for(int i = 0 ; i < _renderers.Length ; i++)
		{
			Shader[] arr = new Shader[_renderers[i].materials.Length];
			Color[] cols = new Color[_renderers[i].materials.Length];
			for(int k = 0 ; k < _renderers[i].materials.Length ; k++)
			{
				arr[k] = _renderers[i].materials[k].shader;
				cols[k] = _renderers[i].materials[k].color;
			}
			originalShader[_renderers[i]] = arr;
			originalColor[_renderers[i]] = cols;
		}
	}
	
	public void FadeIn()
	{
		if(!fadein)
		{
			time = 0;
		}
		fadein = true;
		complete = false;
		foreach(var pair in originalShader)
		{
			Material[] arr = pair.Key.materials;
			for(int i = 0 ;i < arr.Length ; i++)
			{
				arr[i].shader = Shader.Find("Transparent/Diffuse");
				Color _color = Color.white;
				_color.a = 0.2f;
				arr[i].color = _color;
			}
		}
	}
	
	public void FadeOut()
	{
		if(fadein)
		{
			time = 0;
		}
		fadein = false;
		complete = false;
		foreach(var pair in originalShader)
		{
			Material[] arr = pair.Key.materials;
			for(int i = 0 ;i < arr.Length ; i++)
			{
				// Index i reads the arrays saved in Awake, so each renderer must still have as
				// many materials as it had then.
				arr[i].shader = pair.Value[i];
				Color _color = originalColor[pair.Key][i];
				// Restores the colour saved in Awake.
				arr[i].color = _color;
			}
		}
	}
}
