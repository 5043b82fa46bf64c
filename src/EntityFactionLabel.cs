/// <summary>
/// Faction ids passed to Actor.SetFaction: 0 is the hero's side (Game.Faction.Hero), 1 the enemy.
/// </summary>
public static class EntityFactionLabel
{
    public const int ENEMY = 1;
}
