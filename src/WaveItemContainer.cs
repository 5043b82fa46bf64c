/*
 * Loader with an empty Load and no data of its own.
 */
using UnityEngine;

public class WaveItemContainer : DataLoder
{
    public WaveItemContainer()
	{
	}
	public void Load()
	{
    }
}
