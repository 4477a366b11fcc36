/// <summary>
/// The upgradable stats, in the order of their bars.
/// </summary>
public enum UpgradeType
{
	MaxHealth,
	HealthRegen,
	BodyDamage,
	BulletSpeed,
	BulletDamage,
	Reload,
	MovementSpeed,
	Penetration
}
