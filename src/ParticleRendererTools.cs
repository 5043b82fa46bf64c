/*
 * Caches this object's renderer in Awake, then in Start sets every material on it to renderQueue.
 */
using UnityEngine;

public class ParticleRendererTools : MonoBehaviour
{
	public int renderQueue=3030;

	[System.NonSerialized]
	Renderer m_renderer;

	void Awake ()
	{
		m_renderer = renderer;
	 
	}
 
	void Start ()  
	{
		foreach(Material m in m_renderer.materials)  
		{
			m.renderQueue = renderQueue;
		}
	}
}
