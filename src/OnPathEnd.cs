/*
 * Gives an aircraft a SelfDestruction ability and casts it at once.
 */
using UnityEngine;

public class OnPathEnd : MonoBehaviour 
{
	public OnPathEnd()
		: base()
	{
		
	}

	public void SelfDestruction(Aircraft ac)
	{
		Ability ability = ac.AddAbility(new SelfDestruction(ac,string.Empty));
		ability.SpellCast();
	}
}
